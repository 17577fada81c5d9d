using drataVio.models;

namespace drataVio.tutorial
{
	public class ShopHint : ATutorialStep
	{
		// please remain the same, due to serverside usage
		public static string stepName = "shop";

		/// <summary>
		/// Keeps the base Init, which asks for the text without completing the step. The text key
		/// differs from stepName.
		/// </summary>
		public ShopHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.shopView");
		}
	}
}
