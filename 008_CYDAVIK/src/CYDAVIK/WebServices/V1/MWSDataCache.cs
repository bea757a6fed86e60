/*
 * Keeps process-wide lookup tables filled from resource-layout messages. On Awake the component
 * registers itself as the instance and subscribes HandleSC to ResourceEnumerateSC messages. Each
 * message then merges its GOTO_KEY_MAPS and GOTO_KEY_PERMISSIONS JSON into static dictionaries.
 * Because those dictionaries are static, their contents outlive the component and are shared by
 * every instance.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
  public class MWSDataCache : MonoBehaviour
  {
    public static MWSDataCache instance { get; private set; }

    public static Dictionary<string, string> m_locationMap = new Dictionary<string, string>();
    public static Dictionary<string, bool> m_goto_permissions = new Dictionary<string, bool>();
    public static Dictionary<string, string> m_videoMap = new Dictionary<string, string>();

    /// <summary>
    /// Awake and OnDestroy pair the listener registration. A subclass that overrides either should
    /// call the base method, or HandleSC is left subscribed after destruction or never subscribed
    /// at all.
    /// </summary>
    protected virtual void Awake()
    {
      instance = this;

      Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
    }

    protected virtual void OnDestroy()
    {
      Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
    }

    public void HandleSC(ResourceEnumerateSC command)
    {
      // GOTO_KEY_MAPS
      if (command.resourceLayout != null && 
        command.resourceLayout.ContainsKey("GOTO_KEY_MAPS") &&
        command.resourceLayout["GOTO_KEY_MAPS"] != null)
      {
        // The layout entry is turned back into text with ToString and then parsed again as JSON.
        var goto_key_mapsJSON = command.resourceLayout["GOTO_KEY_MAPS"].ToString();
        Dictionary<string, string> goto_key_maps = new Dictionary<string, string>();
        try
        {
          goto_key_maps = JsonConvert.DeserializeObject<Dictionary<string, string>>(goto_key_mapsJSON);
        }
        catch
        {
          Debug.LogError("MWSDataCache: Error deserializing GOTO_KEY_MAPS.");
          // Null marks a failed parse, so the merge below is skipped and the existing map stays as
          // it was.
          goto_key_maps = null;
        }

        if (goto_key_maps != null)
        {
          foreach (var goto_key_map in goto_key_maps)
          {
            // This merges rather than replaces. With {"a":"x"} cached and {"a":"y","b":"z"}
            // received, the map becomes {"a":"y","b":"z"}, and cached keys absent from the message
            // are kept.
            m_locationMap[goto_key_map.Key] = goto_key_map.Value;
          }
        }
      }
      // GOTO_KEY_PERMISSIONS
      if (command.resourceLayout != null &&
        command.resourceLayout.ContainsKey("GOTO_KEY_PERMISSIONS") &&
        command.resourceLayout["GOTO_KEY_PERMISSIONS"] != null)
      {
        // Permissions are parsed and merged the same way as the location map, but into
        // m_goto_permissions as bool values, and a failure here does not affect the map above.
        var goto_key_permissionsJSON = command.resourceLayout["GOTO_KEY_PERMISSIONS"].ToString();
        Dictionary<string, bool> goto_key_permissions = new Dictionary<string, bool>();

        try
        {
          goto_key_permissions = JsonConvert.DeserializeObject<Dictionary<string, bool>>(goto_key_permissionsJSON);
        }
        catch
        {
          Debug.LogError("MWSDataCache: Error deserializing GOTO_KEY_PERMISSIONS.");
          goto_key_permissions = null;
        }

        if (goto_key_permissions != null)
        {
          foreach (var goto_key_map in goto_key_permissions)
          {
            m_goto_permissions[goto_key_map.Key] = goto_key_map.Value;
          }
        }
      }
    }
  }
}
