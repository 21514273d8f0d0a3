/*
 * Holds what a dialog box is shown with: button type, title, body, confirm and cancel labels,
 * format values, a click-to-back flag and a callback. It is filled either from a positional string
 * array or, through InitWith, from a DialogConfig entry looked up by id, whose body and labels are
 * formatted with the given values. Empty labels fall back to the confirm and cancel strings from
 * TextConfig.
 */
namespace SolreLor
{
    public class DialogBoxData : ToastData
    {
        public string m_sTitle;

        public string m_sConfirm;

        public string m_sCancel;

        public int m_iType;

        public int m_ClickToBack;

        public object[] m_Values;

        public DialogBoxCallback Callback;

        public DialogBoxData()
        {
        }

        public DialogBoxData(int type, params string[] text) { Init(type, text); }

        /// <summary>
        /// Reads text by position: 0 title, 1 body, 2 confirm, 3 cancel. A missing or empty title
        /// or body becomes empty, and a missing or empty confirm or cancel takes the TextConfig
        /// default. For example, (1, "Hi") gives title "Hi", an empty body and both default labels.
        /// </summary>
        private void Init(int type, params string[] text)
        {
            m_iType = type;
            m_sTitle = text.Length == 0 || string.IsNullOrEmpty(text[0]) ? string.Empty : text[0];
            m_sText = text.Length <= 1 || string.IsNullOrEmpty(text[1]) ? string.Empty : text[1];
            m_sConfirm = text.Length <= 2 || string.IsNullOrEmpty(text[2]) ? GetDefaultConfirmText() : text[2];
            m_sCancel = text.Length <= 3 || string.IsNullOrEmpty(text[3]) ? GetDefaultCancelText() : text[3];
        }

        public override void InitWith(int id, params object[] values)
        {
            m_iId = id;
            // Negative ids have no config entry, so the body becomes a key-and-values error
            // message while type, title and labels keep their previous values.
            if (m_iId < 0)
            {
                m_sText = ErrorMsg(id.ToString(), values);
                return;
            }

            DialogConfigData item = DialogConfig.GetDialog((DIALOG_TYPE)m_iId);
            if (item == null)
            {
                m_sText = ErrorMsg(id.ToString(), values);
                return;
            }

            InitWith(item, values);
        }

        private void InitWith(DialogConfigData param, params object[] values)
        {
            int valueIndex = 0;
            m_iType = param.buttonType;
            m_sTitle = param.title;
            m_sText = param.content;
            m_Values = values;
            m_ClickToBack = param.clicktoback;

            if (m_Values != null && m_Values.Length != 0)
            {
                m_sText = StringUtils.FormatString(m_sText, m_Values);
            }
            m_sText = StringUtils.TransformString(m_sText);

            if (string.IsNullOrEmpty(param.confirm))
            {
                m_sConfirm = GetDefaultConfirmText();
            }
            else
            {
                m_sConfirm = param.confirm;
                // valueIndex stays 0, so this only checks that values is non-null and non-empty,
                // the same test the body uses.
                if (m_Values != null && valueIndex < m_Values.Length)
                {
                    m_sConfirm = StringUtils.FormatString(m_sConfirm, m_Values);
                }
            }

            if (string.IsNullOrEmpty(param.cancel))
            {
                m_sCancel = GetDefaultCancelText();
            }
            else
            {
                m_sCancel = param.cancel;
                if (m_Values != null && valueIndex < m_Values.Length)
                {
                    m_sCancel = StringUtils.FormatString(m_sCancel, m_Values);
                }
            }
        }

        private string GetDefaultConfirmText() { return TextConfig.GetString(TEXT_TYPE.CONFIRM); }

        private string GetDefaultCancelText() { return TextConfig.GetString(TEXT_TYPE.CANCEL); }
    }
}
