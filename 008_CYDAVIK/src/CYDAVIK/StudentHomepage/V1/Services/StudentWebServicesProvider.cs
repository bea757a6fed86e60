/*
 * Student homepage web services provider that adds two calls on top of WebServicesProvider. Each
 * call forwards its arguments unchanged to the shared WebServicesWrapper instance, and
 * GetDomainWithKey returns the wrapper's result.
 */
using System;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.StudentHomepage.V1.Interfaces;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.StudentHomepage.V1.Services
{
	public class StudentWebServicesProvider : WebServicesProvider, IStudentWebServicesProvider
	{
        public StudentWebServicesProvider()
		{
		}

		public void ResourceEnumerate(string resourceKey, Action callback = null)
        {
            WebServicesWrapper.instance.ResourceEnumerate(resourceKey, callback);
        }

        public string GetDomainWithKey(string apiEndpoint, string endpointKey)
        {
            return WebServicesWrapper.instance.GetDomainWithKey(apiEndpoint, endpointKey);
        }
	}
}
