/*
 * Builds display strings for message threads from participant arrays: the localized default title,
 * a thread-list title, a full thread title, an "and N others" suffix and a comma-separated name
 * list. Names come from a shared NameSelector visitor, which picks the name text for each profile
 * kind.
 */
using System;
using System.Text;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs.messaging {
    public static class MessagingTitleTool {
        public static string BuildDefaultTitle() {
            return Models.i18n.Get("messages.threads.user.title");
        }

        public static string BuildThreadListItemTitle(IProfile[] participants) {
            return BuildTitle(participants);
        }

        public static string BuildThreadTitle(IProfile[] participants) {
            return BuildDefaultTitle() + " - " + BuildTitle(participants, true);
        }

        public static string BuildParticipantCount(IProfile[] participants) {
            // Counts everyone except the first participant and formats the count with group
            // separators; for 4 participants this gives " and 3 others".
            return " and " + (participants.Length - 1).ToString("N0") + " others";
        }

        public static string BuildParticipantList(IProfile[] participants) {
            // Needs at least one participant; the first name goes through Bold and the others are
            // appended plain, giving a bold "A" followed by ", B, C".
            var text = new StringBuilder(nameSelector.Select(participants[0]).Bold());
            for (var i = 1; i < participants.Length; i++) {
                text.Append(", ").Append(nameSelector.Select(participants[i]));
            }
            return text.ToString();
        }

        private static string BuildTitle(IProfile[] participants, bool addAdditionalParticipantsCount = false) {
            // With no participants, the current user's name in italics is used as the title.
            if (participants.Length == 0) {
                return nameSelector.Select(Models.user).Italic();
            }

            if (participants.Length == 1) {
                return nameSelector.Select(participants[0]);
            }

            // With two or more participants only the first name is used, followed by the count
            // suffix when requested, as BuildThreadTitle does.
            var text = nameSelector.Select(participants[0]);
            if (addAdditionalParticipantsCount) {
                text += BuildParticipantCount(participants);
            }
            return text;
        }

        private static readonly NameSelector nameSelector = new NameSelector();

        private sealed class NameSelector : IProfileView {
            /// <summary>
            /// Set by the Visit overload that Accept dispatches to, and read right after; one
            /// static instance serves every call, so all callers share this field.
            /// </summary>
            private string result;

            public string Select(IProfile profile) {
                profile.Accept(this);
                return result;
            }

            public void Visit(IUserProfile profile) {
                result = profile.name;
            }

            public void Visit(INpcProfile profile) {
                throw new NotImplementedException();
            }

            public void Visit(IGroupProfile profile) {
                result = profile.GroupText();
            }

            public void Visit(IAdminProfile profile) {
                result = profile.name;
            }
        }
    }
}
