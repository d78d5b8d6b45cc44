-- PostgreSQL schema of the tables and the view that the login pages read and write.
create table _en_user (
	uid varchar(40) primary key,
	loginid varchar(60) not null unique,
	passworddigest varchar(100) default '',
	status char(1) default 'A',
	defgrpid varchar(40) default '',
	fullname varchar(100) default '',
	email varchar(100) default '',
	deflanguage varchar(20) default '',
	mygid varchar(40) default ''
);

create table ecrm_user (
	uid varchar(40) primary key,
	usr_phone1 varchar(40), usr_phone2 varchar(40), usr_fax varchar(40), usr_mobile varchar(40),
	usr_department varchar(100), usr_title varchar(100), usr_company varchar(100)
);

create table _en_session (
	token varchar(40) primary key,
	uid varchar(40) not null,
	logintime timestamp,
	ipaddress varchar(60),
	ugidlist varchar(1000)
);

create table _en_application (
	objid varchar(40) primary key,
	pobjid varchar(40),
	classid varchar(100),
	status char(1) default 'A'
);

create table _en_group_member (		-- the groups a user belongs to
	gid varchar(40) not null,
	uid varchar(40) not null,
	primary key (gid, uid)
);

create table _en_acl (		-- a right (e.g. 'rd') on an object for a user or group id
	objid varchar(40) not null,
	ugid varchar(40) not null,
	aright varchar(10) not null,
	primary key (objid, ugid, aright)
);

create table _en_syslog (		-- login records
	id serial primary key,
	logintime timestamp,
	logouttime timestamp,
	uid varchar(40),
	ipaddress varchar(60),
	ipaddress2 varchar(60),
	serveraddr varchar(60)
);

create view v_en_user_detail as
	select uid, coalesce(nullif(fullname, ''), loginid) as welcomename from _en_user;

-- The demo user, matching the stand-in account demo/demo123, in group G1, which may read its report application.
insert into _en_user (uid, loginid, status, defgrpid, fullname, deflanguage, mygid) values ('U1', 'demo', 'A', 'G1', 'Demo User', 'zh', 'G1');
insert into ecrm_user (uid) values ('U1');
insert into _en_group_member (gid, uid) values ('G1', 'U1');
insert into _en_application (objid, pobjid, classid, status) values ('APP1', 'G1', 'entree_ecrm_analysis_report', 'A');
insert into _en_acl (objid, ugid, aright) values ('APP1', 'G1', 'rd');
