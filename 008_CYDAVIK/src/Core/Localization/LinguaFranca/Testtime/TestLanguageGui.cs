/*
 * Empty MonoBehaviour with no members or behaviour.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

namespace Core.Localization.LinguaFranca.Testtime
{
    public class TestLanguageGui : MonoBehaviour
    {
    }
}
