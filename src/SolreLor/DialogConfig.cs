/*
 * Holds dialog texts and button settings per DIALOG_TYPE and looks them up in the DialogContent
 * owned by the shared DialogConfig instance.
 */
namespace SolreLor
{
    public class DialogConfigData
    {
        public int buttonType;
        public string title;
        public string content;
        public string confirm;
        public string cancel;
        public int clicktoback;

        public DialogConfigData(int buttonType, string tittle, string content, string confirm, string cancel, int clicktoback)
        {
            this.buttonType = buttonType;
            this.title = tittle;
            this.content = content;
            this.confirm = confirm;
            this.cancel = cancel;
            this.clicktoback = clicktoback;
        }
    }

    public class DialogConfig : TSingleton<DialogConfig>
    {
        private DialogContent mDialogContent = new DialogContent();
        
        public void Init()
        {
            
        }

        public static DialogConfigData GetDialog(DIALOG_TYPE dialogType)
        {
            // Static lookup through Singleton, so the first call creates the instance; an unknown
            // dialog type yields null.
            if (DialogConfig.Singleton.mDialogContent.DialogContentDic.TryGetValue(dialogType, out DialogConfigData dialogData))
            {
                return dialogData;
            }

            return null;
        }
    }
}
