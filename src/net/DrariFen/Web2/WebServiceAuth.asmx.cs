/*
 * Defines the shapes that XmlSerializer writes for the web service's replies. Three result types
 * each pair an int returnCode and a returnMessage with an array of detail records, covering system
 * users, partner categories and partner users. Every field is public, so each one becomes its own
 * XML element, and all six types declare the same XML namespace.
 */
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using System.Security.Cryptography;


namespace net.DrariFen.Web2
{ 
    /// <remarks>用户详细信息</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class SysUserDetail
    {
        public string UserID;
        public string UserName;
        public string LoginID;
        public string Email;
        public string MobileNo;
        public string Tel;
        /// <summary>
        /// Birthday is a string, so no date format is enforced and the text set here is written out
        /// unchanged.
        /// </summary>
        public string Birthday;
        public string Sex;
        public string Status;
        public string Unit;
        /// <summary>
        /// isMobileFlag is a string rather than a bool, so its text is written as set.
        /// </summary>
        public string isMobileFlag;
    };

    /// <remarks>系统用户查询返回值</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class SysUserResult
    {
        public int returnCode;            //错误代码.
        /// <summary>
        /// With IsNullable false, a null entry in SysUserInfo produces no element instead of an
        /// xsi:nil element.
        /// </summary>
        [XmlArrayItemAttribute(IsNullable = false)]
        public SysUserDetail[] SysUserInfo;          //用户基本资料
        public string returnMessage;
    }

    /// <remarks>会员类别详细信息</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class PartnerCategoryDetail
    {
        public string CategoryID;
        public string CategoryNo;
        public string CategoryName;
        public string Remark;
    };

    /// <remarks>会员类别查询返回值</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class PartnerCategoryResult
    {
        public int returnCode;            //错误代码.
        /// <summary>
        /// As with SysUserInfo, a null entry in PartnerCategoryInfo is left out of the XML.
        /// </summary>
        [XmlArrayItemAttribute(IsNullable = false)]
        public PartnerCategoryDetail[] PartnerCategoryInfo;          //会员类别详细信息
        public string returnMessage;
    }

    /// <remarks>会员详细信息</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class PartnerUserDetail {
        /// 用户ID
        public string AccountID;
        /// 登录帐号
        public string LoginID;
        /// 用户名称
        public string AccountName;
        /// 联系电话
        public string TelPhone;
        /// E-mail
        public string EMail;
        /// 真实姓名
        public string TrueName;
        /// 职务
        public string Duty;
        /// 是否管理员
        public string IsAdmin;
        /// 创建人
        public string CreateBy;
        /// 创建时间
        public string CreateTime;
        /// 帐号状态
        public string ActiveState;
        /// 内外部用户
        public string InOutUser;
        /// 会员ID
        public string PartnerID;
        /// 登录密码
        public string Password;
        /// Password change date
        public string changepwddate;
        /// 身份证号码
        public string CardNo;
        /// 是否之星
        public string Market_IsStar;
        /// 用户来源
        public string SourceFrom;
        /// 客户类型
        public string Market_Type;
        /// 简要摘要
        public string Remark;
        /// 最后更新时间
        public string LastUpdate;
    }

    /// <remarks>会员用户查询返回值</remarks>
    [XmlTypeAttribute(Namespace = "http://uap.web.net/ws/")]
    public class PartnerUserResult
    {
        public int returnCode;            //错误代码.
        /// <summary>
        /// A null entry in PartnerUserInfo is likewise left out, so the XML can hold fewer items
        /// than the array.
        /// </summary>
        [XmlArrayItemAttribute(IsNullable = false)]
        public PartnerUserDetail[] PartnerUserInfo;         //会员基本资料
        public string returnMessage;
    }
}
