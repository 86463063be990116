/*
 * Static tables that describe combat decks. Each row holds three ints, in the order given by the
 * trailing comments: power, atk/def and count. Rows are listed from highest to lowest power. A
 * deck's card total is the sum of the third column. The arrays are public, static and writable, so
 * a change made anywhere is seen by every reader.
 */
namespace DeckDesigner
{
	/// <summary>
	/// Summary description for DeckColors.
	/// </summary>
	public class DeckColors
	{
		/// <summary>
		/// Every member is static, so an instance carries no data.
		/// </summary>
		public DeckColors()
		{
		}

		/// <summary>
		/// Row {5, 1, 4} means four cards of power 5 with atk/def 1. The rows total 10 cards, as do
		/// Blue, Green, Yellow, YellowPlus, Brown, Aqua and Orange.
		/// </summary>
		static public int[][] RedDeck = {
											new int[] {5, 1 ,4}, // power, atk/def, count
											new int[] {4, 1, 1},
											new int[] {4, 2, 2},
											new int[] {3, 2, 1},
											new int[] {2, 3, 1},
											new int[] {1, 4, 1}
										};
		static public int[][] BlueDeck = {
											new int[] {5, 1, 2}, // power, atk/def, count
											new int[] {4, 1, 1},
											new int[] {4, 2, 2},
											new int[] {3, 3, 2},
											new int[] {2, 3, 1},
											new int[] {1, 4, 2}
										 };
		static public int[][] GreenDeck = {
											new int[] {4, 2, 4}, // power, atk/def, count
											new int[] {3, 3, 2},
											new int[] {2, 4, 2},
											new int[] {1, 4, 1},
											new int[] {1, 5, 1}
										  };
		static public int[][] YellowDeck = {
											new int[] {4, 1, 3}, // power, atk/def, count
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {2, 2, 2},
											new int[] {1, 4, 2}
										   };
		/// <summary>
		/// Differs from YellowDeck only in splitting the {2, 2, 2} row into {2, 2, 1} and {2, 3,
		/// 1}. It still totals 10 cards.
		/// </summary>
		static public int[][] YellowPlusDeck = {
											new int[] {4, 1, 3}, // power, atk/def, count
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {2, 2, 1},
											new int[] {2, 3, 1},
											new int[] {1, 4, 2}
										   };		
		static public int[][] BrownDeck = {
											new int[] {5, 1, 1}, // power, atk/def, count
											new int[] {4, 1, 2},
											new int[] {4, 2, 2},
											new int[] {3, 2, 1},
											new int[] {2, 3, 2},
											new int[] {1, 4, 2}
										 };
		static public int[][] AquaDeck = {
											new int[] {4, 1, 1}, // power, atk/def, count
											new int[] {4, 2, 3},
											new int[] {3, 3, 2},
											new int[] {2, 3, 1},
											new int[] {2, 4, 1},
											new int[] {1, 4, 2}
										 };	
		static public int[][] OrangeDeck = {
											new int[] {5, 1, 1}, // power, atk/def, count
											new int[] {4, 1, 2},
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {3, 3, 1},
											new int[] {2, 3, 1},
											new int[] {1, 4, 2}
										  };	
		/// <summary>
		/// Totals 9 cards, like StrongPlus, StrongPlusPlus, Weak, Melee and WeakMelee.
		/// </summary>
		static public int[][] StrongDeck = {
											new int[] {4, 1, 2}, // power, atk/def, count
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {2, 3, 2},
											new int[] {1, 4, 2}
										   };
		static public int[][] StrongPlusDeck = {
											new int[] {5, 1, 1}, // power, atk/def, count
											new int[] {4, 1, 1},
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {2, 3, 2},
											new int[] {1, 4, 2}
										   };
		/// <summary>
		/// Differs from StrongPlusDeck only in splitting its {1, 4, 2} row into {2, 4, 1} and {1,
		/// 4, 1}.
		/// </summary>
		static public int[][] StrongPlusPlusDeck = {
											new int[] {5, 1, 1}, // power, atk/def, count
											new int[] {4, 1, 1},
											new int[] {3, 1, 2},
											new int[] {3, 2, 1},
											new int[] {2, 3, 2},
											new int[] {2, 4, 1},
											new int[] {1, 4, 1}
										   };
		/// <summary>
		/// The shortest table: three rows totalling 2 + 3 + 4 = 9 cards.
		/// </summary>
		static public int[][] WeakDeck = {
											new int[] {3, 1, 2}, // power, atk/def, count
											new int[] {2, 1, 3},
											new int[] {1, 2, 4}
										 };	
		static public int[][] MeleeDeck = {
											new int[] {5, 1, 1}, // power, atk/def, count
											new int[] {4, 2, 2},
											new int[] {3, 2, 1},
											new int[] {3, 3, 2},
											new int[] {2, 3, 1},
											new int[] {1, 4, 2}
										 };	
		static public int[][] WeakMeleeDeck = {
											new int[] {3, 1, 2}, // power, atk/def, count
											new int[] {3, 2, 2},
											new int[] {2, 2, 3},
											new int[] {1, 3, 2}
										 };	
	}
}
