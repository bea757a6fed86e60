/*
 * Sorts answer models by ascending Order; both arguments must actually be AnswerDisplayModel
 * instances, because the cast results are used without a null check.
 */
using System.Collections.Generic;

namespace CYDAVIK.AE.V1
{
    public class AnswerOrderComparison : IComparer<TemporarySerializableObject>
    {
        public int Compare(TemporarySerializableObject x, TemporarySerializableObject y)
        {
            var answerX = x as AnswerDisplayModel;
            var answerY = y as AnswerDisplayModel;

            // For example, Order 3 against Order 1 returns 2, so x sorts after y; equal orders
            // return 0 and keep no particular relative position.
            return answerX.Order - answerY.Order;
        }
    }
}
