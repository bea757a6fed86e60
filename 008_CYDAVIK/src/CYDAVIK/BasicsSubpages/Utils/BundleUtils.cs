/*
 * Debug helper that logs a bundle's name, its file count, and each entry's name and runtime type
 * in a single log message.
 */
namespace CYDAVIK.BasicsSubpages.Utils
{
    using UnityEngine;
    using System;
    using CYDAVIK.Core.V1.Bundles;

	public class BundleUtils
	{
        public static void PrintBundleContent(BundlePackage bundle)
        {
            Debug.Log("Bundle, " + bundle.name + " = " + bundle);

            System.String bundleContent = string.Empty;
            bundleContent += "\nBundleDownloaded = " + bundle.name;
            bundleContent += "\nTotal Of Files = " + bundle.fileCount;
            bundleContent += "\nFiles list:  " + bundle.fileCount;
            foreach (var auxBundle in bundle.bundle)
            {
                // One line per entry, tab-indented, appended to the string built above.
                bundleContent += "\n\tauxBundle = " + auxBundle.m_name + " type = " + auxBundle.m_object.GetType();
            }

            Debug.Log("BundleContent = " + bundleContent);
        }
	}
}
