/*
 * Game-wide size constants: 24 worlds, 10 chapters each, 5 levels per chapter.
 */
namespace Common
{
	public static class Setting
	{
		public const int WORLDS_COUNT = 24;
		public const int CHAPTERS_PER_WORLD_COUNT = 10;
		public const int LEVELS_PER_CHAPTER_COUNT = 5;

		public static string testText = "";

	}
}
