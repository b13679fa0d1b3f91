/*
 * Decodes short ad-event strings from native code and raises the matching C# delegate. Each
 * message starts with an ad-type letter, read by extractAdType, then an event letter, then an
 * optional payload; SoftPause and AdEvent share that layout.
 */
using System;

using UnityEngine;

namespace PrilaNia
{
    public abstract class cAdvertisingStatus : MonoBehaviour
    {
        /// <summary>
        /// Every delegate starts as an empty handler, so raising one with no subscribers does
        /// nothing rather than throw.
        /// </summary>
        public System.Action<VALVATOR.AdType, bool> onSoftPause = delegate { };
        
        public System.Action<VALVATOR.AdType> onAdShowSuccess = delegate { };
        public System.Action<VALVATOR.AdType> onAdShowFail = delegate { };
        public System.Action<VALVATOR.AdType> onAdLoadSuccess = delegate { };
        public System.Action<VALVATOR.AdType, string> onAdLoadFail = delegate { };
        public System.Action<VALVATOR.AdType> onAdClosed = delegate { };
        public System.Action<VALVATOR.AdType> onAdClicked = delegate { };
        public System.Action<string> onRewardedVideoCompleted = delegate { };

        public System.Action onBannerAdHeightChanged = delegate { };

        private void SoftPause(string message)
        {
            VALVATOR.AdType tp = extractAdType(message);
            // A second character of '1' means paused and anything else means resumed: "I1" gives
            // INTERSTITIAL and true.
            bool pause_state = message[1] == '1';
            onSoftPause(tp, pause_state);
        }

        private void AdEvent(string message)
        {
            VALVATOR.AdType tp = extractAdType(message);

            // Messages shorter than two characters throw on indexing, and an unknown event letter
            // throws below.
            switch (message[1])
            {
                case 'S':
                    onAdShowSuccess(tp);
                    break;

                case 'F':
                    onAdShowFail(tp);
                    break;

                case 'T':
                    onAdLoadSuccess(tp);
                    break;

                case 'G':
                    // The text after the two letters is the error: "BGtimeout" gives BANNER and
                    // "timeout", while "BG" passes null.
                    string errorMessage = message.Length > 2 ? message.Substring(2) : null;
                    onAdLoadFail(tp, errorMessage);
                    break;

                case 'C':
                    onAdClosed(tp);
                    break;

                case 'K':
                    onAdClicked(tp);
                    break;

                case 'R':
                    // The same payload rule applies here: the text after the two letters, or null
                    // when there is none.
                    string reward = message.Length > 2 ? message.Substring(2) : null;
                    onRewardedVideoCompleted(reward);
                    break;

                case 'H':
                    onBannerAdHeightChanged();
                    break;

                default:
                    throw new System.Exception("Ad event type not recognised");
            }
        }

        /// <summary>
        /// Only the first character is mapped; 'G' here means VIDEOGALLERY, unlike the 'G' event
        /// letter, which means load failure.
        /// </summary>
        private VALVATOR.AdType extractAdType(string message)
        {
            switch (message[0])
            {
                case 'B':
                    return VALVATOR.AdType.BANNER;

                case 'I':
                    return VALVATOR.AdType.INTERSTITIAL;

                case 'R':
                    return VALVATOR.AdType.REWARDED;

                case 'G':
                    return VALVATOR.AdType.VIDEOGALLERY;

                default:
                    throw new System.Exception("Ad type not recognised");
            }
        }
    }
}
