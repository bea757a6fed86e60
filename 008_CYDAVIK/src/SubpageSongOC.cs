/*
 * Output command type for subpage songs; it carries no data.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class SubpageSongOC : OutputCommand
{
	public SubpageSongOC()
	{ }
}
