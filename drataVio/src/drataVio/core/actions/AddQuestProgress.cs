/*
 * Reports quest progress by sending the objective's name as the type field.
 */
using static drataVio.models.User.UserQuest.QuestObjective;

namespace drataVio.core.actions {

  public sealed class AddQuestProgress : AbstractAction<DefaultResult> {

    public AddQuestProgress(ClientObjective obj) : base("addQuestProgress") {

      AddField("type", obj.name);
    }


  }
}
