/*
 * Provides the level selector for cutout puzzles. Create and Find work through a GameObject named
 * CONTAINER_NAME. On Start it subscribes to the view's level button and gives the view the cutout
 * type and the board's level index minus one.
 */
using UnityEngine;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Puzzles.V1.UI;

namespace CYDAVIK.Puzzles.V1.Cutout
{
	public class CutoutLevelSelector : LevelSelector
	{
		public static CutoutLevelSelector Create()
		{
			GameObject go = new GameObject( CONTAINER_NAME );  
			CutoutLevelSelector selector = go.AddComponent<CutoutLevelSelector>();
			return selector;
		}
		
		public static CutoutLevelSelector Find()
		{
			GameObject go = GameObject.Find(CONTAINER_NAME);
			CutoutLevelSelector selector = null;
			if (go != null)
			{
				selector = go.GetComponent<CutoutLevelSelector>();
			}
			
			return selector;
		}
		
		/// <summary>
		/// Needs a LevelSelectorView and a CutoutBoard in the scene at Start; otherwise a null
		/// dereference throws.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			
			LevelSelectorView mView = GameObject.FindObjectOfType<LevelSelectorView>();
			mView.PressLevelButton += OnSelectCutoutLevel;
			mView.SetPuzzleType(LevelSelectorView.PuzzleType.CUTOUT, CutoutBoard.Find().levelIndex - 1);
			
		}
		
		protected override void SelectLevel(int level) 
		{
			
			m_selectedLevel = level;
			
			// The previous level is saved before the current level is overwritten.
			m_previousLevel = m_currentLevel;
			
			m_currentLevel = m_selectedLevel;
			
			RaiseEvent_OnLevelSelect( level ); 
		}
		
		/// <summary>
		/// The level argument is ignored; the press is handled as accepting the level dialog.
		/// </summary>
		private void OnSelectCutoutLevel(int level)
		{
			LevelDialog_OnAccepted();
		}
	}
}
