/*
 * Static shortcuts that look up each controller on GameController.instance at every access rather
 * than caching it.
 */
using battle;
using merc.core.payment;
using drataVio;
using drataVio.map;
using drataVio.town;
using drataVio.tutorial;

namespace scene {
	public static class Controllers {
		public static BattleController battle => GameController.instance.battle;

		public static TownController town => GameController.instance.town;

		public static MapController map => GameController.instance.map;

		public static SpecialEventsController specialEvents => GameController.instance.specialEvents;

		public static IntroController intro => GameController.instance.intro;

		public static QuestTutorialController questTutorial => GameController.instance.questTutorial;

		public static IPaymentController payment => GameController.instance.payment;
	}
}
