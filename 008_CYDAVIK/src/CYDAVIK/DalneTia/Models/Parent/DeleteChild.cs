/*
 * Carries no response data; it only prints a fixed label and routes failures to DeleteChildError.
 */
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class DeleteChild : Payload
	{
		public DeleteChild()
		{
		}

		public override string ToString ()
		{
			return string.Format("[DeleteChild] No Payload Information");
		}

		public override IEndpointError GetErrorObject ()
		{
			return new DeleteChildError(m_error);
		}
	}
}
