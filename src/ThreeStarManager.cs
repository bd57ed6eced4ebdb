/*
 * Counts stars for a round and reports 1 to 3; after init, getStars returns 1 even if AddStar was
 * never called.
 */
using UnityEngine;

public class ThreeStarManager : MonoBehaviour
{
		public static ThreeStarManager Instance{ get { return instance;} }
		static ThreeStarManager instance;
		int starCount;
		void Awake()
		{
				instance = this;
		}

		public void init()
		{
				starCount = 0;
		}

		public void AddStar()
		{
				starCount = Mathf.Clamp (starCount + 1, 1, 3);	
		}

		public int getStars()
		{
				return Mathf.Clamp (starCount, 1, 3);
		}
}
