/*
 * Tracks progress toward a fixed set of achievements held in parallel arrays indexed by
 * achievement type: names, goals, current values and completion flags. The constructor sets every
 * value to zero and fills in the goals and names, which are built from each goal through the
 * game's ConvertToScore2. The Achieve* update methods change a type's value in different ways
 * (count, add, keep the maximum, keep the minimum). Only while that type is incomplete do they
 * check it against its goal. Completion sets the flag and reports the name and type to the game
 * once through NewAchievement.
 */
using UnityEngine;

namespace Ralvelia
{
	public class Achievements
	{
		/// <summary>
		/// Each array is sized to AchieveType.NUM_ACHIEVEMENTS in the constructor, and every method
		/// indexes them directly by type with no range check.
		/// </summary>
		public string[] achieve_names;
		public long[] achieve_goal;
		public long[] achieve_value;
		public bool[] achieve_complete;
		/// <summary>
		/// Eighty flags, each set to false in the constructor.
		/// </summary>
		public bool[] variety_level_volcanic = new bool[80];
		
		private RGame game;
		
		public Achievements (RGame gm)
		{
			int i;
			
			for(i = 0; i < 80; i++)
			{
				variety_level_volcanic[i] = false;
			}
			
			game = gm;
			
			achieve_names = new string[(int)AchieveType.NUM_ACHIEVEMENTS];
			achieve_goal = new long[(int)AchieveType.NUM_ACHIEVEMENTS];
			achieve_value = new long[(int)AchieveType.NUM_ACHIEVEMENTS];
			achieve_complete = new bool[(int)AchieveType.NUM_ACHIEVEMENTS];
			
			for(i = 0; i < (int)AchieveType.NUM_ACHIEVEMENTS; i++)
			{
				achieve_value[i] = 0;
				achieve_complete[i] = false;
			}
			
			// Only indices 0 to 11 get goals and names here, in this fixed order.
			i = 0;
			achieve_goal[i] = 1000000;
			achieve_names[i] = "SCORE " + game.ConvertToScore2(achieve_goal[i]) + " TOTAL";
						
			i = 1;
			achieve_goal[i] = 500000;
			achieve_names[i] = "HIGH SCORE " + game.ConvertToScore2(achieve_goal[i]) + " - HARDCORE";
			
			i = 2;
			achieve_goal[i] = 250000;
			achieve_names[i] = "HIGH SCORE " + game.ConvertToScore2(achieve_goal[i]) + " - ELITE";
		
			i = 3;
			achieve_goal[i] = 10000;
			achieve_names[i] = "DESTROY " + game.ConvertToScore2(achieve_goal[i]) + " ENEMIES";
			
			i = 4;
			achieve_goal[i] = 50;
			achieve_names[i] = "DIE " + game.ConvertToScore2(achieve_goal[i]) + " TIMES";
			
			i = 5;
			achieve_goal[i] = 100;
			achieve_names[i] = "USE AN ABILITY " + game.ConvertToScore2(achieve_goal[i]) + " TIMES";
	
			i = 6;
			achieve_goal[i] = 250;
			achieve_names[i] = "COLLECT " + game.ConvertToScore2(achieve_goal[i]) + " PODS";
			
			i = 7;
			achieve_goal[i] = 20;
			achieve_names[i] = "COLLECT " + game.ConvertToScore2(achieve_goal[i]) + " POWERUPS";
			
			i = 8;
			achieve_goal[i] = 100;
			achieve_names[i] = "CONQUER " + game.ConvertToScore2(achieve_goal[i]) + " WAVES TOTAL";
			
			i = 9;
			achieve_goal[i] = 10;
			achieve_names[i] = "CONQUER " + game.ConvertToScore2(achieve_goal[i]) + " WAVES WITHOUT DYING";
			
			i = 10;
			achieve_goal[i] = 1;
			achieve_names[i] = "CONQUER ALL WAVES - HARDCORE";
			
			i = 11;
			achieve_goal[i] = 1;
			achieve_names[i] = "CONQUER ALL WAVES - ELITE";
		}	
			
		public int GetAchievementCount()
		{
			int count = 0;
			for(int i = 0; i < (int)AchieveType.NUM_ACHIEVEMENTS; i++)
			{
				if(achieve_complete[i])
				count++;
			
			}
				
			return count;
		}
		
		/// <summary>
		/// Marks the type complete and notifies the game when its value has reached or passed its
		/// goal. It does not check the existing flag, so each caller tests achieve_complete first
		/// to avoid reporting the same achievement twice.
		/// </summary>
		public bool AchieveCompare(int type)
		{
			if(achieve_value[type] >= achieve_goal[type])
			{
				achieve_complete[type] = true;
				game.NewAchievement(achieve_names[type], type);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The value keeps counting even after completion; only the goal check is skipped.
		/// </summary>
		public bool AchieveAdd(int type)
		{
			achieve_value[type]++;
			if(!achieve_complete[type])
			{
				return AchieveCompare(type);
				
			}
			
			return false;
		}
		
		public bool AchieveAddValue(int type, long new_value)
		{
			achieve_value[type] += new_value;
			if(!achieve_complete[type])
			{
				return AchieveCompare(type);
				
			}
			
			return false;
			
		}
		
		/// <summary>
		/// Keeps the largest value seen. For example, with a stored 300000 and new_value 520000 the
		/// value becomes 520000, which meets the 500000 goal of type 1.
		/// </summary>
		public bool AchieveMax(int type, long new_value)
		{
			achieve_value[type] = new_value > achieve_value[type] ? new_value : achieve_value[type];
			if(!achieve_complete[type])
			{
				return AchieveCompare(type);
				
			}
			
			return false;
			
		}
		
		/// <summary>
		/// Keeps the smallest value seen, and a negative stored value is replaced outright by
		/// new_value. Unlike the other updates, completion needs the value to equal the goal
		/// exactly rather than reach it.
		/// </summary>
		public bool AchieveMin(int type, long new_value)
		{
			if(achieve_value[type] > -1)
				achieve_value[type] = new_value > achieve_value[type] ? achieve_value[type] : new_value;
			else
				achieve_value[type] = new_value;			
			
			if(!achieve_complete[type] && (achieve_value[type] == achieve_goal[type]))
			{
				achieve_complete[type] = true;
				game.NewAchievement(achieve_names[type], type);
				return true;
			}
			
			return false;
			
		}
		
		public bool AchieveVariety(int type, int variety)
		{
			return false;
		}
		
		/// <summary>
		/// Sets the value back to zero before comparing, so the type completes here only if its
		/// goal is zero or less.
		/// </summary>
		public bool AchVVolcanic(int type)
		{
			if(!achieve_complete[type])
			{		
				achieve_value[type] = 0;
				return AchieveCompare(type);					
			}
			
			return false;
		}
	};
}
