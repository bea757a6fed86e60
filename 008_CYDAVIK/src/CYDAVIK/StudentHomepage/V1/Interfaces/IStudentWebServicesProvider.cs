/*
 * Web services provider that adds resource enumeration with an optional callback and a domain
 * lookup by endpoint key.
 */
using CYDAVIK.IOC.V1.WebServices;
using System;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentWebServicesProvider : IWebServicesProvider
    {
        void ResourceEnumerate(string resourceKey, Action callback = null);
        string GetDomainWithKey(string apiEndpoint, string endpointKey);
    }
}
