/*
 * Builds a static table of five difficulty styles on the first lookup and returns the style for a
 * category by linear search.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
    public class WelrinorLevelsDifficultyConfig
    {
        private static List<DifficultyStyle> difficultyConfig;

        /// <summary>
        /// Called by every GetStyle, but the list is only filled while it is still null, so it is
        /// built once.
        /// </summary>
        private static void Initialize()
        {
            if (difficultyConfig == null)
            {
                difficultyConfig = new List<DifficultyStyle>();
                // Ranges step down from VeryEasy to VeryHard, and neighbours can share an
                // endpoint, as Medium and Hard do at 0.
                difficultyConfig.Add(new DifficultyStyle(DifficultyCategory.VeryEasy, 8, 16, 0.010f));
                difficultyConfig.Add(new DifficultyStyle(DifficultyCategory.Easy, 5, 9, 0.013f));
                difficultyConfig.Add(new DifficultyStyle(DifficultyCategory.Medium, 0, 4, 0.015f));
                difficultyConfig.Add(new DifficultyStyle(DifficultyCategory.Hard, -4, 0, 0.013f));
                difficultyConfig.Add(new DifficultyStyle(DifficultyCategory.VeryHard, -10, -4, 0.010f));
            }
        }

        public static DifficultyStyle GetStyle(DifficultyCategory category)
        {
            Initialize();

            foreach (DifficultyStyle difficulty in difficultyConfig)
            {
                if (difficulty.category == category)
                {
                    return difficulty;
                }
            }

            // A category missing from the table logs an error and returns null, so callers must
            // handle a null style.
            Debug.LogError("Cannot find category: [" + category + "]");
            return null;
        }
    }
}
