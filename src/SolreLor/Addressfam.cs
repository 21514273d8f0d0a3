/*
 * Names the two IP address families: IPv4 as 0, IPv6 as 1.
 */
namespace SolreLor
{
    public enum Addressfam
    {
        IPv4 = 0,
        IPv6 = 1
    }
}
