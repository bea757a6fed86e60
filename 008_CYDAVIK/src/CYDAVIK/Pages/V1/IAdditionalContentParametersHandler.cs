/*
 * Internal hook that receives a dictionary of dynamic string parameters.
 */
namespace CYDAVIK.Pages.V1
{
	using System.Collections.Generic;

	internal interface IAdditionalContentParametersHandler
	{
		void HandleParameters(Dictionary<string, string> dynamic_parameters);
	}
}
