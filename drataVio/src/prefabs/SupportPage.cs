/*
 * Runs the support form. It shows the user's ID and name, fills in their email, checks the address
 * as it is typed, and sends a message with a chosen category. Awake builds the category table, and
 * its order matches the dropdown options one to one. Index 0 is a placeholder that sending
 * rejects. _requestRunning keeps the send button disabled from submission until the request's
 * callback runs.
 */
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class SupportPage : Page
	{
		public Text textUsername;
		public Text textUserID;
		public InputField inputMail;
		public Image mailErrorFrame;
		public InputField inputMessage;
		public Dropdown categories;
		public Button btnSend;

		/// <summary>
		/// True from submission until the request's completion callback runs. OnEmailInputChanged
		/// reads it to keep the send button disabled.
		/// </summary>
		private bool _requestRunning = false;

		private struct Category
		{
			public readonly int catID;
			public readonly int subID;
			public readonly string text;

			public Category(int catID, int subID, string text)
			{
				this.catID = catID;
				this.subID = subID;
				this.text = text;
			}
		}

		/// <summary>
		/// Indexed by the dropdown's value, so its order must match the options built in Awake.
		/// </summary>
		private Category[] _categories;

		public override string GetTitle()
		{
			return Models.i18n.Get("support.page.title");
		}

		private void Awake()
		{
			// Entries in upper case act as group headings, and the entries indented by two spaces
			// below them are the choices in that group. Each entry holds the category and
			// subcategory IDs sent with the message.
			this._categories = new[]
			{
				new Category(-1, -1, Models.i18n.Get("pleaseChoose")),
				new Category(49, 9, Models.i18n.Get("49").ToUpper()),
				new Category(49, 10,"  " + Models.i18n.Get("10")),
				new Category(49, 11,"  " + Models.i18n.Get("11")),
				new Category(49, 12,"  " + Models.i18n.Get("12")),
				new Category(49, 13,"  " + Models.i18n.Get("13")),
				new Category(49, 9, "  " + Models.i18n.Get("9")),
				new Category(50, 9, Models.i18n.Get("50").ToUpper()),
				new Category(50, 14,"  " + Models.i18n.Get("14")),
				new Category(50, 15,"  " + Models.i18n.Get("15")),
				new Category(50, 16,"  " + Models.i18n.Get("16")),
				new Category(50, 18,"  " + Models.i18n.Get("18")),
				new Category(50, 9, "  " + Models.i18n.Get("9")),
				new Category(52, 52,Models.i18n.Get("52").ToUpper()),
				new Category(52, 51,"  " + Models.i18n.Get("51")),
				new Category(52, 53,"  " + Models.i18n.Get("53")),
				new Category(52, 54,"  " + Models.i18n.Get("54")),
				new Category(52, 52,"  " + Models.i18n.Get("52"))
			};
			this.categories.options = this._categories.Select(v => new Dropdown.OptionData(v.text)).ToList();
		}

		private void OnEnable()
		{
			User.Changed += OnUserChanged;
		}

		private void OnDisable()
		{
			User.Changed -= OnUserChanged;
		}

		private void OnUserChanged()
		{
			this.textUserID.text = Models.user.userID.ToString();
			this.textUsername.text = Models.user.name;

			// Only fills the field when the user has an email, so a null address never clears what
			// was typed.
			if (Models.user.email != null) this.inputMail.text = Models.user.email;
		}

		public void OnEmailInputChanged()
		{
			bool shouldValidate = Utilities.ShouldValidateEmail(this.inputMail.text);
			bool isvalid        = shouldValidate && Utilities.IsValidEmail(this.inputMail.text);
			// The error frame appears only when the text should be checked and fails. The send
			// button needs a valid address and no request in progress.
			this.mailErrorFrame.SetActive(shouldValidate && !isvalid);
			this.btnSend.interactable = isvalid && !this._requestRunning;
		}

		public void OnSubmitTicketClick()
		{
			// The checks run in order, and the first one that fails shows its error and stops the
			// submission.
			if (!Utilities.IsValidEmail(this.inputMail.text)) {
				Dialog.Error(Models.i18n.Get("support.missingMail"));
				return;
			}

			if (this.inputMessage.text.Length == 0) {
				Dialog.Error(Models.i18n.Get("support.enterMessage"));
				return;
			}

			if (this.categories.value == 0) {
				Dialog.Error(Models.i18n.Get("support.chooseSubject"));
				return;
			}

			var category = this._categories[this.categories.value];

			this._requestRunning = true;
			// The delegate runs when the request completes. It shows a confirmation, and the
			// message and category are cleared only after the player presses OK.
			new RequestSupport(new ActionButton(new[] { this.btnSend }), this.inputMail.text, category.catID, category.subID, this.inputMessage.text).Run(
				delegate
			{
				Dialog.Show(Models.i18n.Get("support.page.ticket.title"), Models.i18n.Get("support.page.ticket.sent"), Models.i18n.Get("ok"), delegate
				{
					this.inputMessage.text = string.Empty;
					this.categories.value  = 0;
				});
				this._requestRunning = false;
			});
		}

	}

}
