/*
 * Models the family member list returned for an account and the errors that call can report.
 * Newtonsoft.Json fills GetFamilyInfo.memberInfo with FamilyMember objects from the member_info
 * array. ToString prints each member on its own line by calling FamilyMember.ToString.
 * GetErrorObject passes the inherited m_error to GetFamilyInfoError, which turns 112000 into the
 * shared MasterAccountTypeGroupInvalid error and any other code into an undocumented one.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Text;

namespace CYDAVIK.DalneTia.Models.User
{
    public class GetFamilyInfo : Payload
    {
        [JsonProperty("member_info")]
        public List<FamilyMember> memberInfo;


        public GetFamilyInfo()
        {
        }

        public override string ToString()
        {
            // memberInfo must be non-null here. An empty list yields just "[GetFamilyInfo]
            // memberInfo:" with nothing after it.
            StringBuilder stringBuilder = new StringBuilder();

            foreach (FamilyMember member in memberInfo)
            {
                stringBuilder.Append("\n");
                stringBuilder.Append(member.ToString());
            }

            return string.Format("[GetFamilyInfo] memberInfo:{0}", stringBuilder.ToString());
        }

        public override IEndpointError GetErrorObject()
        {
            return new GetFamilyInfoError(m_error);
        }

    }
    public class FamilyMember
    {
        /// <summary>
        /// The id arrives as a JSON string, unlike the integer ids in the path models.
        /// </summary>
        [JsonProperty("id")]
        public string id;
        [JsonProperty("firstname")]
        public string firstName;
        [JsonProperty("gender")]
        public string gender;
        [JsonProperty("avatar")]
        public string avatar;
        /// <summary>
        /// False unless the reply sets it, because a missing JSON key leaves the bool at its
        /// default.
        /// </summary>
        [JsonProperty("requires_password")]
        public bool requiresPassword;
        [JsonProperty("type_of_user")]
        public string typeOfUser;


        public FamilyMember()
        {
        }

        public override string ToString()
        {
            return string.Format("[FamilyMember] id:{0}, firstName:{1}, gender:{2}, avatar:{3}, requiresPassword:{4}, typeOfUser:{5}", id, firstName, gender, avatar, requiresPassword, typeOfUser);
        }
    }

    public class GetFamilyInfoError : EndpointError
    {
        private const int MASTER_ACCOUNT_TYPE_GROUP_INVALID = 112000;

        //ResponseErrors
        private static readonly ResponseError MasterAccountTypeGroupInvalid = new ResponseError(MASTER_ACCOUNT_TYPE_GROUP_INVALID, MASTER_ACCOUNT_TYPE_GROUP_INVALID_MESSAGE);


        /// <summary>
        /// Must stay below MasterAccountTypeGroupInvalid, because static initializers run top to
        /// bottom and an earlier position would store null. The message constant further down is a
        /// compile-time value, so it is available either way.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            MasterAccountTypeGroupInvalid,
        };

        //ResponseErrorMessages
        private const string MASTER_ACCOUNT_TYPE_GROUP_INVALID_MESSAGE = "If the master account type group is not \'parent\' or \'parent_demo\'.";


        public GetFamilyInfoError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        /// <summary>
        /// A null code is logged through Unity and produces an empty list, so callers get no
        /// entries rather than an exception. A code of 112000 yields the one documented error, and
        /// any other value is wrapped as undocumented.
        /// </summary>
        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            if (code != null)
            {
                switch (code.m_code)
                {
                    case MASTER_ACCOUNT_TYPE_GROUP_INVALID:
                        errors.Add(MasterAccountTypeGroupInvalid);
                        break;
                    default:
                        errors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }
            return errors;
        }
    }
}
