/*
 * Sets analog clock hands from the device's local time every frame.
 */
using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    public class Clock : MonoBehaviour
    {
        [SerializeField] private RectTransform m_second;
        [SerializeField] private RectTransform m_minute;
        [SerializeField] private RectTransform m_hour;

        /// <summary>
        /// 30 degrees per hour, and 6 degrees per minute or second.
        /// </summary>
        private const float HOURS_TO_DEGREES = 360f / 12;
        private const float MINUTES_TO_DEGREES = 360f / 60f;
        private const float SECONDS_TO_DEGREES = 360f / 60f;

        private void Update()
        {
            // Angles are negated because a positive Z rotation turns counterclockwise. E.g. 15:30
            // gives (15 + 0.5) × -30 = -465°, which equals -105°, so 24-hour values need no
            // reduction; the minute hand at 30 sits at -180°.
            System.DateTime time = System.DateTime.Now;

            // account for minutes when rotating hands
            m_hour.rotation = Quaternion.Euler(0f, 0f, (time.Hour + time.Minute / 60f) * -HOURS_TO_DEGREES);
            m_minute.rotation = Quaternion.Euler(0f, 0f, time.Minute * -MINUTES_TO_DEGREES);
            m_second.rotation = Quaternion.Euler(0f, 0f, time.Second * -SECONDS_TO_DEGREES);
        }
    }
}
