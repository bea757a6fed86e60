/*
 * Command carrying answered and total question counts for a progress bar update.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Commands {
    public class ChangeProgressBarCommand : ICommand {
        public ChangeProgressBarCommand(int responsedQuestions, int totalQuestions) {
            this.responsedQuestions = responsedQuestions;
            this.totalQuestions = totalQuestions;
        }

        public int responsedQuestions { get; set; }
        public int totalQuestions { get; set; }

        /// <summary>
        /// Formats the type name with both counts for logs; for example, 3 of 10 gives
        /// "ChangeProgressBarCommand:3 from 10".
        /// </summary>
        public override string ToString() {
            return string.Format("{0}:{1} from {2}",
                GetType().Name,
                responsedQuestions,
                totalQuestions
            );
        }
    }
}
