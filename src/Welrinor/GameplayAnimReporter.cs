/*
 * Holds a per-scene list of IGameplayAnim listeners and broadcasts gameplay moments to them, such
 * as game start, throw, aim, win, lose and bird landings. Each broadcast walks the list in
 * insertion order and skips null entries. GameStarting first shows the selected character and
 * dragon. IsTension and the landing counter derive shared state from GameplayController.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Welrinor
{
	public class GameplayAnimReporter : WelrinorSingletonScene<GameplayAnimReporter>
	{
		public int birdLanded = 0;

		/// <summary>
		/// Add ignores an item that is already present, so the list holds no duplicates. A listener
		/// must not Add or Remove during a broadcast, because changing a List inside foreach
		/// throws.
		/// </summary>
		public List<IGameplayAnim> animReportList = new List<IGameplayAnim>();
		public void Add(IGameplayAnim toAdd)
		{
			if (!animReportList.Contains(toAdd))
				animReportList.Add(toAdd);
		}

		public void Remove(IGameplayAnim toRemove)
		{
			if (animReportList.Contains(toRemove))
				animReportList.Remove(toRemove);
		}

		public bool IsTension
		{
			get
			{
				// Tension means six or fewer shots are left, a win is not already imminent and no
				// level-up is in use.
				return WelrinorSingletonScene<GameplayController>.Instance.remainBubbleShoot <= 6
									&& !WelrinorSingletonScene<GameplayController>.Instance.isGameAboutToWin
									&& !LevelSelectController.UsingLevelUp;
			}
		}

		public void GameStarting()
		{
			if (WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter != null)
			{
				WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedCharacter.gameObject.SetActive(true);
			}

			if (WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedDragon != null)
			{
				WelrinorSingletonScene<LevelCharacterManager>.Instance.selectedDragon.gameObject.SetActive(true);
			}

			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.GameStarting();
				}
			}
		}

		public void Throw()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Throw();
				}
			}
		}

        public void BirdLanded()
        {
            ++birdLanded;
            // The test is exact equality. With requiredSquirrel 3, only the third landing sets
            // allBirdRescued and passes true to listeners; earlier landings and any later ones
            // pass false.
            if(birdLanded == WelrinorSingletonScene<GameplayController>.Instance.requiredSquirrel)
            {
                WelrinorSingletonScene<GameplayController>.Instance.allBirdRescued = true;
            }
            
            foreach (var animReport in animReportList)
            {
                if (animReport != null)
                {
                    animReport.BirdLanded( birdLanded == WelrinorSingletonScene<GameplayController>.Instance.requiredSquirrel );
                }
            }
        }

		public void Normal()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Normal();
				}
			}
		}

		public void GameOver()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.GameOver();
				}
			}
		}

		public void Lose()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Lose();
				}
			}
		}

		public void WinOver()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.WinOver();
				}
			}
		}

		public void Win()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Win();
				}
			}
		}

		public void Continue()
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Continue();
				}
			}
		}

        public void Aim()
        {
            foreach (var animReport in animReportList)
            {
                if (animReport != null)
                {
                    animReport.Aim();
                }
            }
        }

		public void SpecialAnim(SpecialState specialState)
		{
			foreach (var animReport in animReportList)
			{
				if (animReport != null)
				{
					animReport.Special(specialState);
				}
			}
		}

	}
}
