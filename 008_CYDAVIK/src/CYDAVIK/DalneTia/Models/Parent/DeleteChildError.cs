/*
 * Turns the error code from a delete-child request into a list of response errors. The constructor
 * passes the static allPossibleErrors list to the base class. GenerateResponseErrors matches the
 * code against seven known constants, each paired with a fixed message and one shared
 * ResponseError instance. A code outside those seven becomes an undocumented error, and a null
 * code is logged and yields an empty list.
 */
using System.Collections.Generic;

using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class DeleteChildError : EndpointError
	{
		public DeleteChildError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		/// <summary>
		/// Returns at most one error. For example, code 110136 adds ChildNotFound, while 110114,
		/// which this class doesn't list, adds ResponseError.UndocumentedError(110114).
		/// </summary>
		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError>();

			if(code != null)
			{
				switch(code.m_code)
				{
					// Case labels must be compile-time constants, which is why the codes below are
					// const int rather than static fields.
					case CHILD_NOT_ASSOCIATED_WITH_PARENT:
						responseErrors.Add(ChildNotAssociatedWithParent);
						break;
					case CHILD_NOT_FOUND:
						responseErrors.Add(ChildNotFound);
						break;
					case TRYING_TO_DELETE_PARENT_ACCOUNT:
						responseErrors.Add(TryingToDeleteParentAccount);
						break;
					case STUDENT_NOT_LINKED_TO_TEACHER:
						responseErrors.Add(StudentNotLinkedToTeacher);
						break;
					case STUDENT_ACCOUNT_USED_BY_STUDENT:
						responseErrors.Add(StudentAccountUsedByStudent);
						break;
					case STUDENT_ACCOUNT_USED_BY_PARENT:
						responseErrors.Add(StudentAccountUsedByParent);
						break;
					case CHILD_ALREADY_DELETED:
						responseErrors.Add(ChildAlreadyDeleted);
						break;
					default:
						responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
						break;
				}
			}
			else
			{
				// A null code still returns an empty list rather than throwing, so callers see no
				// errors, only the log entry.
				Debug.LogError("ErrorCode is null.");
			}

			return responseErrors;
		}

		//Response Error Definitions
		private static readonly ResponseError ChildNotAssociatedWithParent = new ResponseError(CHILD_NOT_ASSOCIATED_WITH_PARENT, CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);
		/// <summary>
		/// Each instance is created once and shared: the same object is both returned by
		/// GenerateResponseErrors and listed in allPossibleErrors.
		/// </summary>
		private static readonly ResponseError ChildNotFound = new ResponseError(CHILD_NOT_FOUND, CHILD_NOT_FOUND_MESSAGE);
		private static readonly ResponseError TryingToDeleteParentAccount = new ResponseError(TRYING_TO_DELETE_PARENT_ACCOUNT, TRYING_TO_DELETE_PARENT_ACCOUNT_MESSAGE);
		private static readonly ResponseError StudentNotLinkedToTeacher = new ResponseError(STUDENT_NOT_LINKED_TO_TEACHER, STUDENT_NOT_LINKED_TO_TEACHER_MESSAGE);
		private static readonly ResponseError StudentAccountUsedByStudent = new ResponseError(STUDENT_ACCOUNT_USED_BY_STUDENT, STUDENT_ACCOUNT_USED_BY_STUDENT_MESSAGE);
		private static readonly ResponseError StudentAccountUsedByParent = new ResponseError(STUDENT_ACCOUNT_USED_BY_PARENT, STUDENT_ACCOUNT_USED_BY_PARENT_MESSAGE);
		private static readonly ResponseError ChildAlreadyDeleted = new ResponseError(CHILD_ALREADY_DELETED, CHILD_ALREADY_DELETED_MESSAGE);

		//Error Codes
		const int CHILD_NOT_ASSOCIATED_WITH_PARENT = 110108;
		const int CHILD_NOT_FOUND = 110136;
		const int TRYING_TO_DELETE_PARENT_ACCOUNT = 110109;
		const int STUDENT_NOT_LINKED_TO_TEACHER = 110110;
		const int STUDENT_ACCOUNT_USED_BY_STUDENT = 110111;
		const int STUDENT_ACCOUNT_USED_BY_PARENT = 110112;
		const int CHILD_ALREADY_DELETED = 110113;

		//Error Messages
		const string CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE = "Child is not associated with parent.";
		const string CHILD_NOT_FOUND_MESSAGE = "Child could not be found in system.";
		const string TRYING_TO_DELETE_PARENT_ACCOUNT_MESSAGE = "Trying to delete parent account.";
		const string STUDENT_NOT_LINKED_TO_TEACHER_MESSAGE = "Student is not linked to teacher.";
		const string STUDENT_ACCOUNT_USED_BY_STUDENT_MESSAGE = "Student account has been used by the student.";
		const string STUDENT_ACCOUNT_USED_BY_PARENT_MESSAGE = "Student account has been used by the parent.";
		const string CHILD_ALREADY_DELETED_MESSAGE = "Child is already deleted.";

		/// <summary>
		/// Static initializers run in textual order, so this list must stay below the ResponseError
		/// fields it names. Moved above them, it would capture nulls.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			ChildNotAssociatedWithParent,
			ChildNotFound,
			TryingToDeleteParentAccount,
			StudentNotLinkedToTeacher,
			StudentAccountUsedByStudent,
			StudentAccountUsedByParent,
			ChildAlreadyDeleted
		};
	}
}
