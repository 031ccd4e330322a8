/*
 * Opens pages of the game's site through Application.OpenURL; each method adds one fixed page name
 * to the same base address held in a constant.
 */
using UnityEngine;

namespace Solitaire
{
    public static class Urls
    {
        const string _site = "http://cardgame.example/";

        public static void OpenFacebook()
        {
            Application.OpenURL(_site + "facebook.html");
        }

        public static void OpenTOS()
        {
            Application.OpenURL(_site + "tos.html");
        }

        public static void OpenCS()
        {
            Application.OpenURL(_site + "cs.html");
        }

        public static void OpenStoreReview()
        {
            Application.OpenURL(_site + "review.html");
        }

        public static void OpenFeedback()
        {
            Application.OpenURL(_site + "feedback.html");
        }

        public static void OpenStore()
        {
            Application.OpenURL(_site + "app.html");
        }
    }
}
