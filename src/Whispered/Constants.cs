/*
 * Central string names for prefabs, the user data file and scenes, used in place of literals, such
 * as the scene keys TrainingView passes in its scene transition requests.
 */
namespace Whispered
{
	public static class Constants
	{
		/// <summary>
		/// Prefab names for windows and effects that are loaded by name.
		/// </summary>
		public const string INTERVAL_COUNT_PREFAB = "IntervalTimer";
		public const string TRAINING_PREFAB = "TrainingPrefab";
		public const string PRESTART_PREFAB = "PrestartWindow";
		public const string DAMAGED_EFFECT_PREFAB = "Damaged";

		public const string USER_DATA_FILE = "UserData";

		/// <summary>
		/// Scene names.
		/// </summary>
		public const string SCENE_BATTLE = "Battle";
		public const string SCENE_BATTLE_RESULT = "BattleResult";
		public const string SCENE_CHARACTER_MAKE = "CharacterMake";
		public const string SCENE_CONFIG = "Config";
		public const string SCENE_GO_HOME = "GoHome";
		public const string SCENE_GUILD = "Guild";
		public const string SCENE_INITIALIZE = "Initialize";
		public const string SCENE_MENU = "Menu";
		public const string SCENE_STATUS = "Status";
		public const string SCENE_TITLE = "Title";
		public const string SCENE_TOP = "Top";
		public const string SCENE_TRAINING = "Training";
		public const string SCENE_TRAINING_SELECT = "TrainingSelect";
	}
}
