/*
 * Extends ToastData with a count, m_Times, that defaults to 10. Only the two-argument constructor
 * sets another value.
 */
namespace SolreLor
{
    public class ToastScrollData : ToastData
    {
        public int m_Times = 10;

        public ToastScrollData() { }

        public ToastScrollData(string text) :
            base(text)
        {

        }

        public ToastScrollData(string text, int times) { Init(text, times); }

        private void Init(string text, int times)
        {
            m_sText = text;
            m_Times = times;
        }
    }
}
