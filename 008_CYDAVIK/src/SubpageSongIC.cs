/*
 * Input command type for subpage songs; it carries no data.
 */
using UnityEngine;
using DG.Tweening;
using BestHTTP.JSON;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Utils;

public class SubpageSongIC : InputCommand
{
	public SubpageSongIC()
	{ }
}
