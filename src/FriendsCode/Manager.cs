/*
 * Keeps the player's own friends code and its expiry time in two stored integers, and sends the
 * generate, accept and info requests for codes. A generated code is only handed out while its
 * expiry lies in the future, and CalTimeLeft deletes the expiry once it has passed. Concurrent
 * generate calls are merged: every caller's callback is chained onto one pending request, and all
 * of them are called once with the same result. Accept and info responses carry an accept count
 * that is passed to Reward.Give, which grants the matching deck items.
 */
using AcceptResponseCode = Solitaire.ServerApi.FriendsCode.AcceptResponseCode;
using GenerateResponse = Solitaire.ServerApi.FriendsCode.GenerateResponse;
using System;
using Solitaire.ServerApi;
using Newtonsoft.Json.Linq;
using static Solitaire.DeckGasha;

namespace Solitaire.FriendsCode
{
    public static class Manager
    {
        /// <summary>
        /// A code of -1 marks no code, and an expiry of 0 marks no known expiry.
        /// </summary>
        private static readonly PrefCacheInt _myCode      = new PrefCacheInt("FriendsCode_Code", -1);
        private static readonly PrefCacheInt _validUntilUtc = new PrefCacheInt("FriendsCode_ValidUntil", 0);

        public static int ValidUntilUtc { get { return _validUntilUtc; } }

        /****************************************************************/
        /*  timer                                                       */
        /****************************************************************/

        public static int CalTimeLeft()
        {
            // With no stored expiry there is no live code, so no time is left.
            if (ValidUntilUtc == 0)
            {
                return 0;
            }

            var utc  = TimeHelper.UtcEpoch();
            var left = ValidUntilUtc - utc;
            // Once the expiry has passed, it is deleted. For example, an expiry of 1000 at a
            // current time of 940 leaves 60, but at 1000 or later the result is 0.
            if (left <= 0)
            {
                left = 0;
                _validUntilUtc.Delete();
            }

            return left;
        }

        public static bool IsCodeExpired()
        {
            return 0 >= CalTimeLeft();
        }

        /****************************************************************/
        /*  my code                                                     */
        /****************************************************************/

        public static bool GetCode(out Code code)
        {
            if (IsCodeExpired())
            {
                // The -1 here matches the default of _myCode, the no-code value.
                code = (Code) (-1);
                return false;
            }

            code = (Code) _myCode.Get();
            return true;
        }

        public static string GetCodeForDisplay()
        {
            Code code;
            // An expired or missing code shows as six question marks, the same width as a real
            // code.
            return GetCode(out code) ? code.ToDisplayString() : "??????";
        }

        public static Code JustGetCode()
        {
            // Reads the stored code without checking expiry, so it can return an expired code or
            // -1.
            return (Code) _myCode.Get();
        }

        public static void Clear()
        {
            _myCode.Delete();
            _validUntilUtc.Delete();
            // With the flag and the callbacks dropped, a response still in flight is ignored by
            // OnResponseGenerate, and its waiting callers are never called.
            _isRequestingGenerate = false;
            _generateCallback = null;

            Reward.Clear();
        }

        /****************************************************************/
        /*  other's code                                                */
        /****************************************************************/

        /** info **/
        public static bool RequestInfo(Action<AcceptCount?> callback)
        {
            var ok = Net.IsOk(Solitaire.ServerApi.FriendsCode.RequestInfo(acceptCount =>
            {
                if (!acceptCount.HasValue)
                {
                    CSharpExtensionMethods.CheckAndCall(callback, default(AcceptCount?));
                    return;
                }

                var count = (AcceptCount) acceptCount.Value;
                // The grant result is not used here. Give only grants levels above the last one it
                // granted, so repeated info calls with the same count grant nothing more.
                Reward.Give(count);

                CSharpExtensionMethods.CheckAndCall<AcceptCount?>(callback, count);
            }));

            return ok;
        }

        /** generate **/
        private static bool _isRequestingGenerate;
        private static Action<bool, Code> _generateCallback;

        public static bool RequestGenerate(Action<bool, Code> callback)
        {
            // The callback is chained before the in-flight check, so a second caller waits on the
            // request that was already sent.
            _generateCallback += callback;

            if (_isRequestingGenerate)
            {
                UnityEngine.Debug.LogError("already generating");
                // Returns true because this callback is now chained onto the pending request and
                // will be called with its response.
                return true;
            }

            var ok = Net.IsOk(Solitaire.ServerApi.FriendsCode.RequestGenerate(OnResponseGenerate));
            if (ok)
            {
                _isRequestingGenerate = true;
            }
            else
            {
                // If the request is not accepted, this caller's callback is taken back out so a
                // later response does not call it.
                _generateCallback -= callback;
            }

            return ok;
        }

        private static void OnResponseGenerate(GenerateResponse response)
        {
            // A response that arrives with no pending request, for example after Clear, is
            // dropped.
            if (!_isRequestingGenerate)
            {
                UnityEngine.Debug.LogError("not generating");
                return;
            }

            _isRequestingGenerate = false;

            var success = response.CanConsiderAsSuccess();
            var code    = (Code) response.code;
            // Only a successful response stores the code and its expiry. On failure the earlier
            // stored values stay, but the response's code is still passed to the callbacks.
            if (success)
            {
                _myCode.Set((int) code);
                _validUntilUtc.Set(response.ParseValidUntilUtc());
            }

            // Calls every chained callback once, then empties the chain for the next request.
            _generateCallback(success, code);
            _generateCallback = null;
        }

        /** accept **/
        /** must match with response scheme and callback **/
        public static bool RequestAccept(Code code, Action<AcceptResponseCode, Result?> callback)
        {
            return Net.IsOk(Solitaire.ServerApi.FriendsCode.RequestAccept((int) code, (response, acceptCountInt) =>
            {
                // When the response carries an accept count, the callback gets whatever
                // Reward.Give returns for it, which is null if that level was already granted.
                if (acceptCountInt.HasValue)
                {
                    var acceptCount = (AcceptCount) acceptCountInt.Value;
                    callback(response, Reward.Give(acceptCount));
                }
                else
                {
                    callback(response, default(Result?));
                }
            }));
        }

        /** utils **/
        public static string MakeExpireTimeLeftDisplayString()
        {
            // Going through CalTimeLeft means this call can also delete an expired expiry.
            return StringHelper.DisplayTime(CalTimeLeft(), false);
        }
    }
}
