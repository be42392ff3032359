/*
 * Holds the relative request paths for a versioned HTTP API as static strings. Each string is
 * built once, when the class is first initialized, from the constant Api_Version and, for the
 * culture routes, from the Culture field. Paths containing {0} or {1} are templates that callers
 * fill with string.Format or similar before sending a request. The fields are public and not
 * readonly, so any code can replace a path at runtime.
 */
namespace PriviRex
{
    public static class API_URL
    {
        /// <summary>
        /// A const, so its value is fixed into every path below and into any calling assembly at
        /// compile time; every versioned path therefore ends in api-version=1.
        /// </summary>
        public const int Api_Version = 1;
        /// <summary>
        /// Read only while the static initializers run; the *_Culture paths copy its value at that
        /// moment, so assigning a new culture afterwards leaves them ending in /ru.
        /// </summary>
        public static string Culture = "ru";

        public static string Details_Uri = $"/details?api-version={Api_Version}";

        #region AUTH API

        /// <summary>
        /// The doubled braces survive interpolation as a literal {0}, giving
        /// /api/auth/sms?phone={0}&amp;api-version=1, which must still be formatted with the phone
        /// value.
        /// </summary>
        public static string SendSms_Uri = $"/api/auth/sms?phone={{0}}&api-version={Api_Version}";
        public static string Authinticate_Uri = $"/api/auth/authentication?api-version={Api_Version}";
        public static string VerifySms_Uri = $"/api/auth/verifySms?api-version={Api_Version}";

        #endregion
        #region Common API

        public static string RegionInfo_Uri = $"/api/common/regionInfo?api-version={Api_Version}";
        public static string Regions_Uri = $"/api/common/regions?api-version={Api_Version}";
        /// <summary>
        /// Two interpolated strings joined with +; the result is the same as a single literal:
        /// /api/common/getInfoByIin/{0}?api-version=1.
        /// </summary>
        public static string GetUserInfo_Uri = $"/api/common/getInfoByIin/{{0}}" + $"?api-version={Api_Version}";

        #endregion

        #region User API

        public static string User_GetInfo = $"/api/user/getUserInfo/?xin={{0}}&api-version={Api_Version}";
        public static string User_UpdateInfo = $"/api/user/updateUserInfo?api-version={Api_Version}";

        #endregion

        #region Dictionaries


        public static string Dictionary_Document_Input = $"/api/dictionaries/documents/input?api-version={Api_Version}";
        public static string Dictionary_Document_Output = $"/api/dictionaries/documents/output?api-version={Api_Version}";
        public static string Dictionary_Application_States = $"/api/dictionaries/application/states?api-version={Api_Version}";
        public static string Dictionary_Application_Statuses = $"/api/dictionaries/application/statuses?api-version={Api_Version}";
        public static string Dictionary_Application_Languages = $"/api/dictionaries/application/languages?api-version={Api_Version}";
        public static string Dictionary_Application_HistoryStates = $"/api/dictionaries/application/historystates?api-version={Api_Version}";

        /// <summary>
        /// These culture routes carry the language as a path segment and have no api-version query,
        /// so with the default culture they end in /ru.
        /// </summary>
        public static string Dictionary_Document_Input_Culture = $"/api/dictionaries/documents/input/{Culture}";
        public static string Dictionary_Document_Output_Culture = $"/api/dictionaries/documents/output/{Culture}";
        public static string Dictionary_Application_Status_Culture = $"/api/dictionaries/application/states/{Culture}";
        public static string Dictionary_Application_Statuses_Culture = $"api/dictionaries/application/statuses/{Culture}";
        public static string Dictionary_Application_Languages_Culture = $"/api/dictionaries/application/languages/{Culture}";
        public static string Dictionary_Application_HistoryStates_Culture = $"/api/dictionaries/application/historystates/{Culture}";


        #endregion

        #region School

        public static string SchoolDictionary = $"/api/dictionaries/schools?api-version={Api_Version}";
        public static string ClassTypeDictionary = $"/api/dictionaries/classTypes?api-version={Api_Version}";


        public static string Send_Form_School = $"/api/actions/receive?api-version={Api_Version}";
        public static string Cancel_Form_School = $"/api/actions/cancel?api-version={Api_Version}";
        public static string School_History = $"/api/applications?api-version={Api_Version}";
        public static string School_Detail_Info = $"/api/applications/{{0}}?api-version={Api_Version}";
        #endregion

        #region Kindergarten

        /// <summary>
        /// The query keeps a {0} slot for requestId ahead of the version, giving
        /// /api/kindergarten/awaliable?requestId={0}&amp;api-version=1.
        /// </summary>
        public static string Awailable_Uri = $"/api/kindergarten/awaliable?requestId={{0}}" + $"&api-version={Api_Version}";
        public static string ByType_Uri = $"/api/kindergarten/byType?api-version={Api_Version}";
        public static string KindergartenSelection_Uri = $"/api/kindergarten/execute?api-version={Api_Version}";
        public static string ChangePrivilage_Uri = $"/api/PrivilageApi?api-version={Api_Version}";
        public static string AwaliablePrivilages_Uri = $"/api/privilage/getAwailable?privilagePurpose={{0}}" + $"&api-version={Api_Version}";
        public static string CreateRequest_Uri = $"/new?api-version={Api_Version}";
        public static string Search_Uri = $"/searchQueue?api-version={Api_Version}";
        public static string Requests_Uri = $"/requests?api-version={Api_Version}";
        public static string ApproveInterest = $"/api/action/approveInterest?api-version={Api_Version}";

        /// <summary>
        /// The school document paths take one path argument at {0}; formatting them with too few
        /// arguments throws a FormatException.
        /// </summary>
        public static string GetInputDocuments_School = $"/api/documents/input/{{0}}?api-version={Api_Version}";
        public static string GetOutputDocuments_School = $"/api/documents/output/{{0}}?api-version={Api_Version}";
        /// <summary>
        /// These kindergarten variants have two path slots, {0} and {1}, so string.Format needs two
        /// arguments here, unlike the one-argument school variants above.
        /// </summary>
        public static string GetInputDocuments_Kindergarden = $"/api/documents/input/{{0}}/{{1}}?api-version={Api_Version}";
        public static string GetOutputDocuments_Kindergarden = $"/api/documents/output/{{0}}/{{1}}?api-version={Api_Version}";


        #endregion


    }
}
