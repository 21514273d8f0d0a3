/*
 * Holds a book's image URL, name text and its list of BookYinPin entries.
 */
using System.Collections.Generic;
using MessageData;

namespace ReadBook
{
    public class AudioPayerParamTipeData
    {
        public string bookImageURl;
        public string booknameText;
        public  List<BookYinPin> BookYinPins;
    }
}
