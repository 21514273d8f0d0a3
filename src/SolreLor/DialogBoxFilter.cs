/*
 * Marks one DIALOG_TYPE whose dialogs DialogBox lets through only while first is true.
 */
using UnityEngine.Events;

namespace SolreLor
{
    public class DialogBoxFilter
    {
        public DIALOG_TYPE dialogType;

        public int id { get { return (int)dialogType; } }

        public bool first = true;

        public DialogBoxFilter(DIALOG_TYPE dialogType) 
        {
            this.dialogType = dialogType;
        }
    }
}
