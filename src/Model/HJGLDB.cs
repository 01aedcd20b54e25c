/*
 * Defines the LINQ to SQL context for the welding database. The constructor builds a
 * provider-specific DbConnection from configuration and hands it to DataContext, and each property
 * exposes one mapped type as a queryable Table<T>. Queries built on these properties run only when
 * enumerated. Inserts, updates and deletes queued on them reach the database on SubmitChanges.
 * Funs.DB decides how long one instance lives and who shares it.
 */
using System.Configuration;
using System.Data.Common;
using System.Data.Linq;

namespace Model
{
    /// <summary>
    /// 焊接管理数据库上下文
    /// </summary>
    public class HJGLDB : DataContext
    {
        /// <summary>
        /// The argument supplies only the connection string; the provider always comes from
        /// configuration. DataContext receives an unopened connection and opens it when a query or
        /// submit needs it.
        /// </summary>
        public HJGLDB(string connection) : base(CreateConnection(connection))
        {
        }

        /// <summary>
        /// 按配置文件 connectionStrings 中 HJGLDB 的 providerName 建立连接（未配置时为 SqlClient）
        /// </summary>
        internal static DbConnection CreateConnection(string connectionString)
        {
            // The HJGLDB entry is read again here only for its providerName, even when the string
            // passed in came from somewhere else.
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["HJGLDB"];
            // A missing entry or a blank provider falls back to SqlClient; for example
            // providerName="" gives System.Data.SqlClient, while a non-empty name is used as
            // written.
            string providerName = setting == null || string.IsNullOrEmpty(setting.ProviderName) ? "System.Data.SqlClient" : setting.ProviderName;
            // GetFactory throws ArgumentException when the invariant name is not registered, so a
            // misspelled providerName fails when the context is created rather than at the first
            // query.
            DbConnection connection = DbProviderFactories.GetFactory(providerName).CreateConnection();
            // The string is assigned without checks; many providers parse it on assignment and
            // throw ArgumentException for malformed keywords, others only when the connection
            // opens.
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>
        /// GetTable&lt;T&gt; returns the context's cached Table&lt;T&gt; for the type, so repeated
        /// reads of a property give the same object; the table and column names come from the
        /// attributes on each class.
        /// </summary>
        public Table<Base_Project> Base_Project => GetTable<Base_Project>();
        public Table<Base_ProjectType> Base_ProjectType => GetTable<Base_ProjectType>();
        public Table<Base_Unit> Base_Unit => GetTable<Base_Unit>();
        public Table<Base_UnitType> Base_UnitType => GetTable<Base_UnitType>();
        public Table<Batch_BatchTrustItem> Batch_BatchTrustItem => GetTable<Batch_BatchTrustItem>();
        public Table<Batch_NDEItem> Batch_NDEItem => GetTable<Batch_NDEItem>();
        public Table<Batch_PointBatch> Batch_PointBatch => GetTable<Batch_PointBatch>();
        public Table<Batch_PointBatchItem> Batch_PointBatchItem => GetTable<Batch_PointBatchItem>();
        public Table<Check_CheckList> Check_CheckList => GetTable<Check_CheckList>();
        public Table<Common_ReportServer> Common_ReportServer => GetTable<Common_ReportServer>();
        public Table<Email_Params> Email_Params => GetTable<Email_Params>();
        public Table<Email_Pop> Email_Pop => GetTable<Email_Pop>();
        public Table<Email_SendLog> Email_SendLog => GetTable<Email_SendLog>();
        public Table<Email_SendTemplate> Email_SendTemplate => GetTable<Email_SendTemplate>();
        public Table<Email_ToPeople> Email_ToPeople => GetTable<Email_ToPeople>();
        public Table<Pipeline_Pipeline> Pipeline_Pipeline => GetTable<Pipeline_Pipeline>();
        public Table<Pipeline_PipelineDetectionType> Pipeline_PipelineDetectionType => GetTable<Pipeline_PipelineDetectionType>();
        public Table<Pipeline_PreWeldingDaily> Pipeline_PreWeldingDaily => GetTable<Pipeline_PreWeldingDaily>();
        public Table<Pipeline_WeldJoint> Pipeline_WeldJoint => GetTable<Pipeline_WeldJoint>();
        public Table<Project_Installation> Project_Installation => GetTable<Project_Installation>();
        public Table<Project_ProjectPicture> Project_ProjectPicture => GetTable<Project_ProjectPicture>();
        public Table<Project_Unit> Project_Unit => GetTable<Project_Unit>();
        public Table<Project_User> Project_User => GetTable<Project_User>();
        public Table<Project_WorkArea> Project_WorkArea => GetTable<Project_WorkArea>();
        public Table<Sys_ButtonToMenu> Sys_ButtonToMenu => GetTable<Sys_ButtonToMenu>();
        public Table<Sys_Const> Sys_Const => GetTable<Sys_Const>();
        public Table<Sys_Log> Sys_Log => GetTable<Sys_Log>();
        public Table<Sys_Menu> Sys_Menu => GetTable<Sys_Menu>();
        public Table<Sys_Role> Sys_Role => GetTable<Sys_Role>();
        public Table<Sys_RolePower> Sys_RolePower => GetTable<Sys_RolePower>();
        public Table<Sys_Set> Sys_Set => GetTable<Sys_Set>();
        public Table<Sys_User> Sys_User => GetTable<Sys_User>();
        public Table<Template_Files> Template_Files => GetTable<Template_Files>();
        public Table<Welder_ProjectWelder> Welder_ProjectWelder => GetTable<Welder_ProjectWelder>();
        public Table<Welder_TeamGroup> Welder_TeamGroup => GetTable<Welder_TeamGroup>();
        public Table<Welder_Welder> Welder_Welder => GetTable<Welder_Welder>();
        public Table<Welder_WelderQualify> Welder_WelderQualify => GetTable<Welder_WelderQualify>();

        /// <summary>
        /// These types are read through the same GetTable mechanism; whether changes to them can be
        /// submitted depends on the key attributes of each type.
        /// </summary>
        public Table<View_Batch_BatchTrustItem> View_Batch_BatchTrustItem => GetTable<View_Batch_BatchTrustItem>();
        public Table<View_Batch_PointBatchItem> View_Batch_PointBatchItem => GetTable<View_Batch_PointBatchItem>();
        public Table<View_Check_CheckList> View_Check_CheckList => GetTable<View_Check_CheckList>();
        public Table<View_Pipeline_Pipeline> View_Pipeline_Pipeline => GetTable<View_Pipeline_Pipeline>();
        public Table<View_Pipeline_PipelineDetectionType> View_Pipeline_PipelineDetectionType => GetTable<View_Pipeline_PipelineDetectionType>();
        public Table<View_WelderPerformance> View_WelderPerformance => GetTable<View_WelderPerformance>();
    }
}
