/*
 * A test context that logs each lifecycle step (binding setup, OnStart, Start and destruction) in
 * cyan through LC3, then calls the SharedContext base, so the order in which the base runs them
 * shows in the console.
 */
using CYDAVIK.IOC.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Tests;
using CYDAVIK.LearningPath.V2.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2.Tests
{
	public class LearningPathTestContext : SharedContext
	{
		protected override void OnSetupBindings()
		{
			Debug.Log("LearningPathTestContext.OnSetupBindings()".LC3());
			base.OnSetupBindings();
		}
		
		protected override void OnStart()
		{
			Debug.Log("LearningPathTestContext.OnStart()".LC3());
			base.OnStart();
		}

		protected override void Start()
		{
			Debug.Log("LearningPathTestContext.Start()".LC3());
			base.Start();
		}

		protected override void OnDestroyed()
		{
			Debug.Log("LearningPathTestContext.OnDestroy()".LC3());
			base.OnDestroyed();
		}
	}
}
