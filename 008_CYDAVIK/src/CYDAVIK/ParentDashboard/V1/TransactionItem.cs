/*
 * Fills one transaction row. It converts billedOn from Unix seconds to a local date, writes year,
 * month and day into the date text's own format string, and writes the amount into the amount
 * text, which in the US becomes a dollar template. On phones it halves the button's width.
 */
using System;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using TMPro;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class TransactionItem : MonoBehaviour
    {
        private const string YEAR_FORMAT = "yyyy";
        private const string MONTH_FORMAT = "MM";
        private const string DAY_FORMAT = "dd";

        [SerializeField] private TextMeshProUGUI m_dateText;
        [SerializeField] private TextMeshProUGUI m_amountText;
        [SerializeField] RectTransform m_TransactionHistoryButtonTransform;

        /// <summary>
        /// Each text field's existing content serves as the format string and is replaced by the
        /// result.
        /// </summary>
        public void Initialize(TransactionHistory data)
        {
            int m_transactionHistoryCount = 1;
            
            DateTime _startOfPosixTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // For example, billedOn 86400 is 1970-01-02 00:00 UTC, which then shifts to device
            // local time and may fall on a different calendar day.
            DateTime dt = _startOfPosixTime.AddSeconds(data.billedOn).ToLocalTime();
            // The prefab text's {0}, {1} and {2} placeholders receive the four-digit year, the
            // two-digit month and the two-digit day.
            m_dateText.text = string.Format(m_dateText.text, dt.ToString(YEAR_FORMAT), dt.ToString(MONTH_FORMAT), dt.ToString(DAY_FORMAT));

            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
            {
                // In the US market the prefab template is replaced, so the amount always prints
                // with a leading dollar sign.
                m_amountText.text = "${0}";
            }
            
            m_amountText.text = string.Format(m_amountText.text, data.amount);
            
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                m_transactionHistoryCount = 2;
            }

            // The divisor is 1 on tablets, so the width is unchanged, and 2 on phones, so a
            // 600-wide button becomes 300; the height is kept.
            m_TransactionHistoryButtonTransform.sizeDelta = new Vector2(m_TransactionHistoryButtonTransform.rect.width / m_transactionHistoryCount, m_TransactionHistoryButtonTransform.rect.height);


        }
    }
}
