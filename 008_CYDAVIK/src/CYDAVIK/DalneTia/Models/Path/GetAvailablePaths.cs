/*
 * Models the JSON reply that lists path levels and path entries, and maps that endpoint's error
 * codes. Newtonsoft.Json fills GetAvailablePaths and its nested PathInfo items from the
 * path_levels and path_info keys. ToString flattens both lists for logging, and GetErrorObject
 * hands the inherited m_error to GetAvailablePathsError. That error class knows no documented
 * codes, so any non-null code becomes a single undocumented ResponseError.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Text;

namespace CYDAVIK.DalneTia.Models.Path
{
    public class GetAvailablePaths : Payload
    {
        [JsonProperty("path_levels")]
        public List<int> pathLevels;
        [JsonProperty("path_info")]
        public List<PathInfo> pathInfo;

        public GetAvailablePaths()
        {
        }

        /// <summary>
        /// Both lists must be non-null here, because foreach over a null list throws. Each item
        /// goes on its own line, so levels 1 and 2 print as "pathLevels:" followed by "\n1\n2".
        /// </summary>
        public override string ToString()
        {
            StringBuilder levelStringBuilder = new StringBuilder();
            foreach (int level in pathLevels)
            {
                levelStringBuilder.Append("\n");
                levelStringBuilder.Append(level);
            }

            StringBuilder pathStringBuilder = new StringBuilder();
            foreach (PathInfo path in pathInfo)
            {
                pathStringBuilder.Append("\n");
                pathStringBuilder.Append(path.ToString());
            }
            return string.Format("[GetAvailablePaths] pathLevels:{0}\npathInfo:{1}", levelStringBuilder.ToString(), pathStringBuilder.ToString());
        }

        public override IEndpointError GetErrorObject()
        {
            return new GetAvailablePathsError(m_error);
        }
    }
    public class PathInfo
    {
        [JsonProperty("path_id")]
        public int pathID;
        [JsonProperty("level")]
        public int level;
        [JsonProperty("name")]
        public string name;

        public PathInfo()
        {
        }

        public override string ToString()
        {
            return string.Format("[PathInfo] pathID:{0}, level:{1}, name:{2}", pathID, level, name);
        }
    }
    public class GetAvailablePathsError : EndpointError
    {
        /// <summary>
        /// Left empty, so the base class receives no known errors for this endpoint.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

        public GetAvailablePathsError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        /// <summary>
        /// A null code is logged and yields an empty list instead of throwing.
        /// </summary>
        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            if (code != null)
            {
                errors.Add(ResponseError.UndocumentedError(code.m_code));
            }
            else
            {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }
            return errors;
        }
    }
}
