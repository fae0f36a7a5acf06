using GLib;

namespace Game
{
    /// <summary>
    /// Request to player/UpdatePlayerTutorialStep: stores the player's tutorial step, which
    /// player/getPlayer gives back as "newbieTutorialStep". The reply carries nothing.
    /// </summary>
    public class UpdatePlayerTutorialStep : WebMsg
    {
        public int m_TutorialStep;

        public UpdatePlayerTutorialStep()
            : base("player/UpdatePlayerTutorialStep")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("newbieTutorialStep", ref m_TutorialStep);
            }

            return true;
        }
    }
}
