/*
 * Represents the reset-child-path call, whose success response carries no data, and translates its
 * failure codes. GetErrorObject wraps m_error in ResetChildPathError. Its switch maps 111000,
 * 110125 and 110126 to one static ResponseError each, all listed in allPossibleErrors, and any
 * other code to an undocumented error. A null code is logged and produces an empty list.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class ResetChildPath : Payload
	{
		public override string ToString()
		{
			// With no arguments, string.Format returns the literal text unchanged.
			return string.Format("[ResetChildPath] No payload information available.");
		}

		public override IEndpointError GetErrorObject()
		{
			return new ResetChildPathError(m_error);
		}
	}

	public class ResetChildPathError : EndpointError
	{
		private const int CHILD_NOT_ASSOCIATED_WITH_PARENT = 111000;

		private const int CANNOT_DETERMINE_PATH_POSITION = 110125;

		private const int CHILD_ALREADY_AT_START = 110126;

		private const string CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE = "Child is not associated with parent.";

		private const string CANNOT_DETERMINE_PATH_POSITION_MESSAGE = "Cannot determine child's current path position.";

		private const string CHILD_ALREADY_AT_START_MESSAGE = "Child is already at start of current path.";

		private static readonly ResponseError ChildNotAssociatedWithParent =
			new ResponseError(CHILD_NOT_ASSOCIATED_WITH_PARENT, CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);

		private static readonly ResponseError CannotDeterminePathPosition =
			new ResponseError(CANNOT_DETERMINE_PATH_POSITION, CANNOT_DETERMINE_PATH_POSITION_MESSAGE);

		private static readonly ResponseError ChildAlreadyAtStart = new ResponseError(CHILD_ALREADY_AT_START,
			CHILD_ALREADY_AT_START_MESSAGE);

		public ResetChildPathError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			// A new list is built on each call, so adding to it never changes the static
			// allPossibleErrors list.
			var responseErrors = new List<ResponseError>();

			if (code != null)
			{
				switch (code.m_code)
				{
					// For example, code 111000 adds ChildNotAssociatedWithParent and nothing else.
					case CHILD_NOT_ASSOCIATED_WITH_PARENT:
						responseErrors.Add(ChildNotAssociatedWithParent);
						break;
					case CANNOT_DETERMINE_PATH_POSITION:
						responseErrors.Add(CannotDeterminePathPosition);
						break;
					case CHILD_ALREADY_AT_START:
						responseErrors.Add(ChildAlreadyAtStart);
						break;
					default:
						responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
						break;
				}
			}
			else
			{
				Debug.LogError("ErrorCode is null.");
			}

			return responseErrors;
		}

		/// <summary>
		/// This initializer runs after the three ResponseError fields above because static
		/// initializers run in declaration order; moving it higher would fill the list with nulls.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			ChildNotAssociatedWithParent,
			CannotDeterminePathPosition,
			ChildAlreadyAtStart
		};
	}
}
