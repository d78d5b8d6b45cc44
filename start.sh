#!/bin/bash
# Builds, starts PostgreSQL (creating the database and schema when missing), the Mono
# FastCGI host (/ -> web/, /stubs -> stubs/) and nginx on 127.0.0.1:8080, and waits
# until the login page answers.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/.run
mkdir -p "$RUN/tmp"

dotnet build "$ROOT/src/Security.csproj" -c Release -nologo -v q
gcc -shared -fPIC -o "$ROOT/stubs/libFSBLF.so" "$ROOT/stubs/fsblf.c" -lcrypto

pg_lsclusters -h | grep -q online || pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1{print $1}')" main start
psql_su() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAq $*"; }
if [ -z "$(psql_su "-c \"select 1 from pg_database where datname='security'\"")" ]; then
	psql_su "-c \"create role security login password 'security'\"" 2>/dev/null || true
	psql_su "-c \"create database security owner security\""
	PGPASSWORD=security psql -h 127.0.0.1 -U security -d security -v ON_ERROR_STOP=1 -q -f "$ROOT/db/schema.sql"
fi

if ! [ -f "$RUN/mono.pid" ] || ! kill -0 "$(cat "$RUN/mono.pid")" 2>/dev/null; then
	LD_LIBRARY_PATH="$ROOT/stubs" MONO_IOMAP=all nohup fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 \
		/applications=/:"$ROOT/web",/stubs:"$ROOT/stubs" > "$RUN/mono.log" 2>&1 &
	echo $! > "$RUN/mono.pid"
fi

cat > "$RUN/nginx.conf" <<CONF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
	access_log off;
	client_body_temp_path $RUN/tmp;
	fastcgi_temp_path $RUN/tmp;
	proxy_temp_path $RUN/tmp;
	uwsgi_temp_path $RUN/tmp;
	scgi_temp_path $RUN/tmp;
	server {
		listen 127.0.0.1:8080;
		location /stubs/ { root $ROOT; include $RUN/fastcgi.conf; }
		location / { root $ROOT/web; index login.aspx; include $RUN/fastcgi.conf; }
	}
}
CONF
cat > "$RUN/fastcgi.conf" <<'CONF'
fastcgi_pass 127.0.0.1:9000;
include /etc/nginx/fastcgi_params;
fastcgi_param PATH_INFO "";
fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name;
CONF
if ! [ -f "$RUN/nginx.pid" ] || ! kill -0 "$(cat "$RUN/nginx.pid")" 2>/dev/null; then
	nginx -c "$RUN/nginx.conf"
fi

for i in $(seq 1 120); do
	curl -fs -o /dev/null http://127.0.0.1:8080/login.aspx && { echo "started: http://127.0.0.1:8080/login.aspx"; exit 0; }
	sleep 1
done
echo "login.aspx does not answer; see $RUN/mono.log" >&2
exit 1
