/*
 * Edits the current user's group. Tag, name, profile text and motd each have a submit button. A
 * button shows only while the field's trimmed text differs from the stored value and meets the
 * length limits. Submitting one field sends a ModifyGroup action carrying that field's key and
 * value. The logo is saved separately through the save button, and Update keeps that button
 * interactable only while the editor's logo string differs from the stored image. Listeners are
 * added once in Awake, while the group change subscription lasts from OnEnable to OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.core;
using scene.audio;
using DefaultNamespace;
using UnityEngine.Events;
using drataVio.models;
using drataVio.models.profiles;
using System.Globalization;
using System;

namespace prefabs.group
{
	public class GroupEditPage : AFullscreenSubpage
	{
		public GroupEditForm			editForm;
		public GroupLogoEditor			logoEditor;
		public Button					saveButton;
		public Button					deleteButton;

		/// <summary>
		/// Each input field pairs with the submit button of the same prefix, and the per-field
		/// handlers below pass that pair along.
		/// </summary>
		[SerializeField]
		private MyInputField			tagInputField;

		[SerializeField]
		private MyInputField			nameInputField;

		[SerializeField]
		private MyInputField			profileInputField;

		[SerializeField]
		private MyInputField			motdInputField;
        
		[SerializeField]
		private Button					tagSubmitButton;

		[SerializeField]
		private Button					nameSubmitButton;

		[SerializeField]
		private Button					profileSubmitButton;

		[SerializeField]
		private Button					motdSubmitButton;

		public GroupPageController		parent;

		/// <summary>
		/// Awake runs once per component, so each listener is added once. Adding them in OnEnable
		/// would add another copy on every enable.
		/// </summary>
		private void Awake()
        {
            tagInputField.onEndEdit.AddListener(OnTagInputEnd);
            nameInputField.onEndEdit.AddListener(OnNameInputEnd);
            profileInputField.onEndEdit.AddListener(OnProfileInputEnd);
            motdInputField.onEndEdit.AddListener(OnMotdInputEnd);

            tagInputField.onValueChanged.AddListener(OnTagValueChanged);
            nameInputField.onValueChanged.AddListener(OnNameValueChanged);
            profileInputField.onValueChanged.AddListener(OnProfileValueChanged);
            motdInputField.onValueChanged.AddListener(OnMotdValueChanged);

            tagSubmitButton.onClick.AddListener(OnTagSubmit);
            nameSubmitButton.onClick.AddListener(OnNameSubmit);
            profileSubmitButton.onClick.AddListener(OnProfileSubmit);
            motdSubmitButton.onClick.AddListener(OnMotdSubmit);
        }

        private void OnEnable()
        {
            editForm.InitForMyGroup();
            logoEditor.InitForMyGroup();
            // The motd input is filled here straight from the stored group.
            motdInputField.text = Models.group.motd;

            // Paired with the removal in OnDisable, so a hidden page does not react to group
            // changes.
            ChangeEventSource<Group>.Changed += OnGroupChanged;            
        }

        private void OnDisable()
        {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;

            tagInputField.ResetValues();
            nameInputField.ResetValues();
            profileInputField.ResetValues();
            motdInputField.ResetValues();
        }


		public override string GetTitle()
		{
			return GroupHelpers.GroupText(Models.group);
		}

        /// <summary>
        /// After the stored group changes, for example once a submit has been applied, each button
        /// is checked again against the new values, so a field that was just saved hides its
        /// button. Unlike OnValueChanged, this check does not apply the length limits.
        /// </summary>
        private void OnGroupChanged()
        {
            tagSubmitButton.SetActive(tagInputField.text.Trim() != Models.group.tag);
            nameSubmitButton.SetActive(nameInputField.text.Trim() != Models.group.name);
            profileSubmitButton.SetActive(profileInputField.text.Trim() != Models.group.profileText);
            motdSubmitButton.SetActive(motdInputField.text.Trim() != Models.group.motd);
        }

		public void OnSubmitClick()
		{
			Sound.BUTTON.Play();

		    // The form values are only checked for null here. Text fields are sent through their
		    // own buttons, and this click sends only the logo.
		    if (editForm.GetValues() == null) return;

            string newLogo = logoEditor.GetCurrentImage();
            // An unchanged logo sends nothing.
            if (newLogo != Models.group.image)
            {
                var act = new ModifyGroup(new ActionButton(saveButton), "image", newLogo);
                act.Run();
            }
		}
        
        /// <summary>
        /// Polled every frame, because this page gets no event when a logo layer is stepped.
        /// </summary>
        private void Update()
        {
            saveButton.interactable = (logoEditor.GetCurrentImage() != Models.group.image);
        }



        
        private void OnTagValueChanged(string newValue)
        {
            OnValueChanged(newValue, tagSubmitButton, tagInputField, Models.group.tag, Group.MAX_TAG_LENGTH, Group.MIN_TAG_LENGTH);
        }

        private void OnNameValueChanged(string newValue)
        {
            OnValueChanged(newValue, nameSubmitButton, nameInputField, Models.group.name, Group.MAX_NAME_LENGTH, Group.MIN_NAME_LENGTH);
        }

        private void OnProfileValueChanged(string newValue)
        {
            OnValueChanged(newValue, profileSubmitButton, profileInputField, Models.group.profileText, Group.MAX_PROFILE_LENGTH);
        }

        private void OnMotdValueChanged(string newValue)
        {
            OnValueChanged(newValue, motdSubmitButton, motdInputField, Models.group.motd, Group.MAX_MOTD_LENGTH);
        }

        /// <summary>
        /// Length is counted in text elements, so a surrogate pair or a combined character counts
        /// as one. Text over the maximum is cut: with maxLength 4, typing "abcde" leaves "abcd".
        /// Text under the minimum hides the button before any comparison. Profile and motd pass no
        /// minimum, so the default of 0 never hides them. The minimum is checked on the untrimmed
        /// new value, while the comparison uses the trimmed field text.
        /// </summary>
        private void OnValueChanged(string newValue, Button button, InputField inputField, string prevValue, int maxLength, int minLength = 0)
        {
            int newLength = new StringInfo(newValue).LengthInTextElements;

            if (newLength > maxLength)
            {
                inputField.text = newValue.Substring(0, maxLength);
            }

            if (newLength < minLength)
            {
                button.SetActive(false);
                return;
            }

            string trimmedValue = inputField.text.Trim();
            button.SetActive(trimmedValue != prevValue);
        }



        /// <summary>
        /// The text passed by onEndEdit is ignored, and the value is read through the getter in
        /// OnInputEnd.
        /// </summary>
        private void OnTagInputEnd(string a)
        {
            OnInputEnd("tag", Models.group.tag, editForm.GetTagInput, tagInputField);
        }

        private void OnNameInputEnd(string a)
        {
            OnInputEnd("name", Models.group.name, editForm.GetNameInput, nameInputField);
        }

        private void OnProfileInputEnd(string a)
        {
            OnInputEnd("profileText", Models.group.profileText, editForm.GetProfileTextInput, profileInputField);
        }

        private void OnMotdInputEnd(string a)
        {
            OnInputEnd("motd", Models.group.motd, () => motdInputField.text.Trim(), motdInputField);
        }


        /// <summary>
        /// A cancelled edit restores the stored value and deselects the field. Multi-line fields
        /// return here and submit only through their button. Otherwise the edit is sent only when
        /// this frame's Input.inputString ends in a newline or carriage return, that is, when Enter
        /// ended the edit. Losing focus another way leaves the text unsent and its button still
        /// shown.
        /// </summary>
        private void OnInputEnd(string inputType, string prevValue, Func<string> sanitizedValueGetter, MyInputField inputField)
        {
            if (inputField.wasCanceled)
            {
                inputField.text = prevValue;
                inputField.OnDeselect(null);
                return;
            }

            if (inputField.multiLine) return;

            if (string.IsNullOrEmpty(Input.inputString)) return;
            if (!Input.inputString.EndsWith("\n") && !Input.inputString.EndsWith("\r")) return;
            
            OnSubmit(inputType, prevValue, sanitizedValueGetter, inputField);
        }
        


        private void OnTagSubmit()
        {
            OnSubmit("tag", Models.group.tag, editForm.GetTagInput, tagInputField);
        }

        private void OnNameSubmit()
        {
            OnSubmit("name", Models.group.name, editForm.GetNameInput, nameInputField);
        }

        private void OnProfileSubmit()
        {
            OnSubmit("profileText", Models.group.profileText, editForm.GetProfileTextInput, profileInputField);
        }

        private void OnMotdSubmit()
        {
            OnSubmit("motd", Models.group.motd, () => motdInputField.text.Trim(), motdInputField);
        }


        /// <summary>
        /// A null from the getter, or a value equal to the stored one, sends nothing. The inputType
        /// string is the field key sent with ModifyGroup. The callback writes the sent value back
        /// into the field and resets it.
        /// </summary>
        private void OnSubmit(string inputType, string prevValue, Func<string> sanitizedValueGetter, MyInputField inputField)
        {
            string input = sanitizedValueGetter();

            if (input != null && input != prevValue)
            {
                var act = new ModifyGroup(new ActionButton(), inputType, input);
                act.Run(r =>
                {
                    inputField.text = input;
                    inputField.ResetValues();
                });
            }
        }
      

		/// <summary>
		/// Deletion runs only from the yes branch of the confirmation dialog. Its callback hides
		/// the whole parent page rather than switching subpages.
		/// </summary>
		public void OnDeleteGroupClick()
		{
			Sound.BUTTON.Play();

			Dialog.YesNo(Models.i18n.Get("group.delete.title"), Models.i18n.Get("group.delete.text"), new System.Action(()=>
			{
				var act = new DeleteGroup(new ActionButton(deleteButton));
				act.Run(result =>
				{
					Fullscreen.Hide(parent);
				});
			}));
		}
	}
}
