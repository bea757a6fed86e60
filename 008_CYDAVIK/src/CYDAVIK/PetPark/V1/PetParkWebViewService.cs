/*
 * Sets cookies on the shared webview for the site root URL, scoping each cookie to the parent
 * domain of the server URI. The named methods fix the cookie key and sometimes the value.
 */
using System;
using CYDAVIK;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkWebViewService : IPetParkWebViewService
    {
        public PetParkWebViewService(){}

        public void SetCookie(string key, string value)
        {
            // Keeps only the last two dot-separated parts, so "api.sample.org" gives
            // ".sample.org". The server URI needs at least two parts, or the indexing fails.
            var uriString = AppData.ServerURI.Split('.');
            var rootDomainUrl = uriString[uriString.Length - 2]; //arcade, test
            var domainExtension = uriString[uriString.Length - 1]; //.com, .io, bleh
            var cookieDomain = string.Format(".{0}.{1}", rootDomainUrl, domainExtension);
            
            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl),  key, value, cookieDomain);
        }

        public void SetPetItemId(string value)
        {
            var key = "petItemId";
            SetCookie(key, value);
        }

        public void SetPathId(string value)
        {
            var key = "pathid";
            SetCookie(key, value);
        }

        public void SetPageArea()
        {
            var key = "pageArea";
            // The plus sign is sent as written.
            var value = "pet+park";
            SetCookie(key, value);
        }

        public void SetLastActivityArea()
        {
            var key = "lastactivityarea";
            var value = "petpark";
            SetCookie(key, value);
        }

        public void SetLessonId(string value)
        {
            var key = "lessonid";
            SetCookie(key, value);
        }
    }
}
