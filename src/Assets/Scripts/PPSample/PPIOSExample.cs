/*
 * Subclass of the sample base with an empty constructor and empty Start and teardown bodies.
 */
using UnityEngine;
using UnityEngine.UI;

using SelleDor.Unity;

namespace SelleDor.Unity.Example
{
    public class PPIOSExample : PPExampleBase
    {
        public PPIOSExample()
        {
        }

        void Start()
        {
        }

        void OnDestory()
        {

        }
    }
}
