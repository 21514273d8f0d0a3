/*
 * Holds shared string constants; U3D returns the lowercase text "u3d".
 */
using SolreLor;

namespace ReadBook
{
    public static class StringDef
    {
        public static string U3D => "u3d";


    }
}
