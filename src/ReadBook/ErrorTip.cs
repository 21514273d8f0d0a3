using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
}
