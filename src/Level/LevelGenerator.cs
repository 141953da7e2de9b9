using UI.Arrow;

namespace Level
{
	/// <summary>
	/// A level's arrow sequence, the same each time for the same number, and the position of the
	/// next arrow to spawn in it.
	/// </summary>
	public class LevelGenerator
	{
		private const int ArrowsInLevel = 30;

		private static LevelGenerator current;

		private readonly BaseArrow.ARROW_TYPES[] arrows;

		private int pos;

		public int NumberLevel { get; private set; }

		public LevelGenerator(int numberLevel)
		{
			NumberLevel = numberLevel;
			var random = new System.Random(numberLevel);
			arrows = new BaseArrow.ARROW_TYPES[ArrowsInLevel];
			for(int i = 0; i < arrows.Length; i++)
				arrows[i] = (BaseArrow.ARROW_TYPES) random.Next((int) BaseArrow.ARROW_TYPES.UNDEFINED);
			current = this;
		}

		public static BaseArrow.ARROW_TYPES[] GetLevelArrowArray
		{
			get { return current.arrows; }
		}

		/// <summary>
		/// The next arrow of the level and its position, wrapping to position 0 at the end.
		/// </summary>
		public static (BaseArrow.ARROW_TYPES arrowType, int pos) ArrowToSpawn
		{
			get
			{
				var info = (current.arrows[current.pos], current.pos);
				current.pos = (current.pos + 1) % current.arrows.Length;
				return info;
			}
		}
	}
}
