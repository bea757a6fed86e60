/*
 * Plays open, jiggle or close clips on the cart's legacy Animation component, stopping any clip
 * already playing. It keeps one callback for AnimationEnd to invoke, which an animation event or
 * other caller must trigger.
 */
using UnityEngine;

public class CartAnimationController : MonoBehaviour {

	protected const string OPENCARTANIM		= "BuyNowOpen";
	protected const string JIGGLECARTANIM	= "BuyNowJiggle";
	protected const string CLOSECARTANIM	= "BuyNowCloseSimple";

	public delegate void Callback();

	private Callback animationEndCallback;

	private Animation myAnimations;

	/// <summary>
	/// All three clips must exist on the Animation component, or indexing them fails. The jiggle
	/// clip gets weight 2, so it counts double when blended.
	/// </summary>
	void Awake () {
		myAnimations = GetComponent<Animation> ();

		myAnimations[OPENCARTANIM].blendMode	= AnimationBlendMode.Blend;
		myAnimations[CLOSECARTANIM].blendMode	= AnimationBlendMode.Blend;
		myAnimations[JIGGLECARTANIM].blendMode	= AnimationBlendMode.Blend;

		myAnimations[JIGGLECARTANIM].weight = 2.0f;

	}


	public void OpenCart(Callback	cBack = null){
		PlayOrCrossFadeToClip (OPENCARTANIM, cBack);
	}

	public void UpdateCart(Callback	cBack = null){
		PlayOrCrossFadeToClip (JIGGLECARTANIM, cBack);
	}

	public void CloseCart(Callback	cBack = null){
		PlayOrCrossFadeToClip (CLOSECARTANIM, cBack);
	}

	/// <summary>
	/// The stored callback is not cleared, so calling this twice runs it twice.
	/// </summary>
	public void AnimationEnd () {
		if(animationEndCallback != null)
			animationEndCallback();
	}

	/// <summary>
	/// Stopping every clip first means the new clip replaces, not blends with, the running one. The
	/// callback is overwritten, so an interrupted clip's callback is lost.
	/// </summary>
	private void PlayOrCrossFadeToClip(string clipName, Callback	cBack = null) 
	{
		myAnimations.Stop();
		myAnimations.Play (clipName);

		animationEndCallback = cBack;
	}
}
