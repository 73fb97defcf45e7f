// Stand-in for Alsanor.Services.Identity of the SBS client SDK: associating a Facebook account with the device's user, kept in persistentDataPath/sbs/identities.json; a Facebook account already owned by another user is merged through the game's handler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Services.Core.Network;
using Alsanor.Services.Core.Storage;

namespace Alsanor.Services.Identity
{
    public enum IdentityResult
    {
        AssociationSuccess,
        AssociationError,
        MergeSuccess,
        MergeError
    }

    public class FacebookIdentityService
    {
        private readonly SbsNetworking networking;

        public FacebookIdentityService(SbsNetworking networking)
        {
            this.networking = networking;
        }

        /// <summary>
        /// A Facebook account no user owns yet, or owned by the device's user, is associated with
        /// it: AssociationSuccess. One owned by another user asks mergeHandler(local user id, that
        /// user's id) which user to keep: the other user makes the device log in as it, the local
        /// one takes the Facebook account over (MergeSuccess either way); any other answer is a
        /// MergeError. A failed request or a missing Facebook id is an AssociationError.
        /// </summary>
        public IEnumerator<IdentityResult> AssociateWithFacebook(string facebookUserId, string accessToken,
            Func<string, string, IEnumerator<string>> mergeHandler)
        {
            return new Association(networking, facebookUserId, mergeHandler);
        }

        /// <summary>
        /// Runs the association; while the merge handler runs, it hands out what the handler
        /// yields, so the coroutine runner waits for it.
        /// </summary>
        private class Association : IEnumerator<IdentityResult>
        {
            private readonly SbsNetworking networking;
            private readonly string facebookUserId;
            private readonly Func<string, string, IEnumerator<string>> mergeHandler;
            private IEnumerator<string> handler;
            private string localUserId;
            private string remoteUserId;
            private bool done;
            private object current;

            public Association(SbsNetworking networking, string facebookUserId,
                Func<string, string, IEnumerator<string>> mergeHandler)
            {
                this.networking = networking;
                this.facebookUserId = facebookUserId;
                this.mergeHandler = mergeHandler;
            }

            public IdentityResult Current { get; private set; }

            object IEnumerator.Current
            {
                get { return current; }
            }

            public bool MoveNext()
            {
                if (done)
                {
                    return false;
                }

                if (handler == null)
                {
                    if (!Begin())
                    {
                        return Finish();
                    }
                }

                if (handler.MoveNext())
                {
                    current = ((IEnumerator) handler).Current;
                    return true;
                }

                Merge(handler.Current);
                return Finish();
            }

            /// <summary>
            /// Associates at once where it can and gives false; gives true when the handler must
            /// choose.
            /// </summary>
            private bool Begin()
            {
                if (string.IsNullOrEmpty(facebookUserId))
                {
                    Current = IdentityResult.AssociationError;
                    return false;
                }

                networking.NoteAnswer();

                localUserId = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
                var owners = Identities.Read();
                if (!owners.TryGetValue(facebookUserId, out remoteUserId) || remoteUserId == localUserId)
                {
                    owners[facebookUserId] = localUserId;
                    Identities.Write(owners);
                    Debug.Log(string.Format("[SBS] facebook {0} associated with {1}", facebookUserId, localUserId));
                    Current = IdentityResult.AssociationSuccess;
                    return false;
                }

                Debug.Log(string.Format("[SBS] facebook {0} belongs to {1}, not {2}: merging", facebookUserId, remoteUserId, localUserId));
                handler = mergeHandler(localUserId, remoteUserId);
                return true;
            }

            private void Merge(string chosenUserId)
            {
                if (chosenUserId == remoteUserId)
                {
                    Alsanor.Services.SBS.Authentication.SwitchUser(remoteUserId);
                    Current = IdentityResult.MergeSuccess;
                }
                else if (chosenUserId == localUserId)
                {
                    var owners = Identities.Read();
                    owners[facebookUserId] = localUserId;
                    Identities.Write(owners);
                    Current = IdentityResult.MergeSuccess;
                }
                else
                {
                    Current = IdentityResult.MergeError;
                }

                Debug.Log(string.Format("[SBS] facebook {0} merge: kept {1}: {2}", facebookUserId, chosenUserId, Current));
            }

            private bool Finish()
            {
                done = true;
                current = null;
                return false;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Which user owns each Facebook account.
        /// </summary>
        private static class Identities
        {
            private static string FilePath
            {
                get { return Path.Combine(SbsFolder.Get(), "identities.json"); }
            }

            public static Dictionary<string, string> Read()
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }

            public static void Write(Dictionary<string, string> owners)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(owners, Formatting.Indented));
            }
        }
    }
}
