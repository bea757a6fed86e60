/*
 * Exposes a string-keyed map of thumbnail groups that callers can read or replace.
 */
using System.Collections.Generic;

public interface IEnvironmentThumbnails
{
	Dictionary<string, ThumbnailGroups> ThumbnailData { get; set; }
}
