/*
 * Holds the manager view hub component's figures. These are counts of participants who have or
 * have not chosen goals or reached targets, deadlines as text, and the manager's points. It also
 * has flags for target selection and the minimum qualifier, layout heights, and two lists of
 * per-participant details.
 */
using System.Collections.Generic;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{
    public partial class ManagerViewDisplayModel:HubComponentDisplayModel
    {
        public int GoalSelectedParticipantCount { get; set; }
        /// <summary>
        /// These are plain int heights for layout, and nothing here computes them.
        /// </summary>
        public int HeightForSelectTarget { get; set; }
        public int HeightForSelectTargetOver { get; set; }
        public int GoalNotSelectedParticipantCount { get; set; }
        public string GoalSelectionLastDate { get; set; }

        public int ParticipantsAchivedTargetCount { get; set; }

        public int ParticipantsNotAchivedTargetCount { get; set; }

        public string PromotionLastDate { get; set; }

        public string MQLastDate { get; set; }

        public long ManagerEarnedPoints { get; set; }

        public bool CanSelectTarget { get; set; }

        public bool IsMinimumQualifierEnabled { get; set; }

        public int HeightRequestForMQEnabled { get; set; }

        public int HeightRequestForMQDisabled { get; set; }

        /// <summary>
        /// Both lists start null.
        /// </summary>
        public List<ParticipantsGoalSelection> ParticipantsGoalSelection { get; set; }

        public List<ParticipantGoalAchived> ParticipantGoalAchieved { get; set; }
    }
}
