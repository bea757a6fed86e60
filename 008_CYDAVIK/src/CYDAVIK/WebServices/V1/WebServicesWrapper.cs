using CYDAVIK.WebServices.V1;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Web services wrapper： This class which uses the WebServicesController in order to provide easy access to 
    /// it for making calls.
    /// 
    /// Inherits from ServicesWrapperBase, which is an abstract object that can be overriden to help regionalize api hits and message errors.
    /// </summary>
    public class WebServicesWrapper: ServicesWrapperBase
	{
		/// <summary>Passed as the attempts argument; HIGH is the default of two attempts.</summary>
		public enum RequestPriority { HIGH = 2 }

	    private static WebServicesWrapper m_instance;

		public WebServicesWrapper()
		{
		}

		///<summary>
		///handle to the instance of the properties object in the application 
		///</summary>
		public static WebServicesWrapper instance
		{
		    // Null until Awake has run, so callers that use it earlier, such as the asset getters,
		    // fail with a null reference.
		    get { return m_instance; }
		}

		public override void Awake()
		{
			base.Awake ();
			m_instance = this;
		}
    }
}
