/*
 * Holds layout keys as a two-level string map, which starts empty rather than null.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.WebServices.V1;

public class ResourceEnumerateLayoutContent
{
    public Dictionary<string, Dictionary<string, string>> m_layoutKeys = new Dictionary<string, Dictionary<string, string>>();
}
