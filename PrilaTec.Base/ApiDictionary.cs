/*
 * Keeps the remote service's method names and two base addresses as static read-only strings, so
 * callers can name an endpoint by field rather than by repeating a literal. Every method name
 * follows one dotted pattern: a shared prefix, then a group, then an action. The groups used are
 * user, library and home.
 */
namespace PrilaTec.Base
{
    /// <summary>
    /// All members are static, so nothing here needs an instance. Because each field is readonly,
    /// its value is fixed once the type initialises and cannot be reassigned.
    /// </summary>
    public class ApiDictionary
    {
        /// <summary>
        /// Main base address. The method-name fields below hold no host or path, only the dotted
        /// name.
        /// </summary>
        public static readonly string serverUrl = "https://bookapi.example/rest/api/service";

        /// <summary>
        /// Second base address, separate from serverUrl. getVersion is the only name here in the
        /// home group; all the others are in the user or library group.
        /// </summary>
        public static readonly string serverHomeUrl = "https://home.example/rest/api/service";

        /// <summary>
        /// 登录
        /// </summary>
        public static readonly string login = "calsaza.user.login";
        /// <summary>
        /// 发送短信接口
        /// </summary>
        public static readonly string sendMessage = "calsaza.user.sendMessage";
        /// <summary>
        /// 重置密码
        /// </summary>
        public static readonly string resetPassword = "calsaza.user.resetPassword";
        /// <summary>
        /// 注册
        /// </summary>
        public static readonly string libRegister = "calsaza.user.libRegister";

        /// <summary>
        /// 别名
        /// </summary>
        public static readonly string setDeviceAlias = "calsaza.library.setDeviceAlias";

        /// <summary>
        /// 设备列表
        /// </summary>
        public static readonly string getDeviceList = "calsaza.library.getDeviceList";

        /// <summary>
        /// 扫码支付套餐接口
        /// </summary>
        public static readonly string selBoxPrice = "calsaza.library.selBoxPrice";

        /// <summary>
        /// 扫描支付预支付接口
        /// </summary>
        public static readonly string createScanQRCodePayPreOrder = "calsaza.library.createScanQRCodePayPreOrder";

        /// <summary>
        /// 查询套餐接口
        /// </summary>
        public static readonly string selOrderStatus = "calsaza.library.selOrderStatus";

        /// <summary>
        /// 分页查询套餐情况
        /// </summary>
        public static readonly string selectOrderList = "calsaza.library.selectOrderList";

        /// <summary>
        /// 绑定 上线
        /// </summary>
        public static readonly string activeLibraryDevice = "calsaza.library.activeLibraryDevice";

        /// <summary>
        ///  激活或者下线完成之后设备的激活情况统计
        /// </summary>
        public static readonly string activeConfLibraryDevice = "calsaza.library.activeConfLibraryDevice";

        /// <summary>
        /// 查询设备状态
        /// </summary>
        public static readonly string activeResetLibraryDevice = "calsaza.library.activeResetLibraryDevice";

        /// <summary>
        /// 查询书籍列表
        /// </summary>
        public static readonly string selectLibraryBooks = "calsaza.library.selectLibraryBooks";

        /// <summary>
        /// 查询专题报告列表
        /// </summary>
        public static readonly string selectTopicClass = "calsaza.library.selectTopicClass";

        /// <summary>
        /// 查询分类列表
        /// </summary>
        public static readonly string selectSubDomainClass = "calsaza.library.selectSubDomainClass";

        /// <summary>
        /// 查询书籍名称列表
        /// </summary>
        public static readonly string getLibraryBooks = "calsaza.library.getLibraryBooks";

        /// <summary>
        /// 查询主题名称列表
        /// </summary>
        public static readonly string getLibraryTopicNames = "calsaza.library.getLibraryTopicNames";

        /// <summary>
        /// 获取设备SnCode
        /// </summary>
        public static readonly string getDevice = "calsaza.library.getDevice";

        /// <summary>
        /// 获取图书馆版本
        /// </summary>
        public static readonly string getVersion = "calsaza.home.getVersion";

        /// <summary>
        /// 查询老师排课权限接口
        /// </summary>
        public static readonly string querySchedulePermission = "calsaza.library.querySchedulePermission";

        /// <summary>
        /// 查询班级列表
        /// </summary>
        public static readonly string queryClassList = "calsaza.library.queryClassList";

        /// <summary>
        /// 根据班级及日期查询排课情况
        /// </summary>
        public static readonly string queryScheduleByClassAndDate = "calsaza.library.queryScheduleByClassAndDate";
    }
}
