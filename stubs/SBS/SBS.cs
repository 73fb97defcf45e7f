// Stand-in for Alsanor.Services.SBS, the SBS client SDK's entry points: networking, login (a user id made on first start and kept), key-value buckets (JSON files under persistentDataPath/sbs/buckets/) and payment validation (not paid unless a test sets PaymentValidation.AnswerPaid).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Alsanor.Services.Authentication;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Network;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.KeyValueStore;
using Alsanor.Services.Payment;

namespace Alsanor.Services.SBS
{
    /// <summary>
    /// The SDK's shared objects, handed to the services that take them (config, identity).
    /// </summary>
    public static class SBS
    {
        private static readonly SbsNetworking networking = new SbsNetworking();

        public static SbsNetworking Networking
        {
            get { return networking; }
        }
    }

    /// <summary>
    /// Static access to the shared networking.
    /// </summary>
    public static class Networking
    {
        public static DateTime LastResponseTimestamp
        {
            get { return SBS.Networking.LastResponseTimestamp; }
        }

        public static RequestFactory RequestFactory
        {
            get { return SBS.Networking.RequestFactory; }
        }

        public static IEnumerator<SbsResponse> Send(SbsRequest request)
        {
            return SBS.Networking.Send(request);
        }
    }

    /// <summary>
    /// The device's user: a GUID made on the first start and kept in persistentDataPath/sbs/user_id.
    /// </summary>
    public static class Authentication
    {
        private const string UserIdFile = "user_id";

        public static UserContext GetUserContext()
        {
            return new UserContext(SbsFolder.ReadOrMakeId(UserIdFile));
        }

        /// <summary>
        /// Logs the device in, making its user on the first start.
        /// </summary>
        public static IEnumerator<UserContext> Login()
        {
            SBS.Networking.NoteAnswer();
            var user = GetUserContext();
            Debug.Log("[SBS] logged in as " + user.user_id);
            yield return user;
        }

        /// <summary>
        /// Makes the device log in as another user from now on (after an identity merge).
        /// </summary>
        internal static void SwitchUser(string userId)
        {
            SbsFolder.WriteId(UserIdFile, userId);
            Debug.Log("[SBS] device user is now " + userId);
        }
    }

    /// <summary>
    /// Buckets of JSON, one file each under persistentDataPath/sbs/buckets/&lt;user id&gt;/, with the
    /// format version the writer gives and a revision the server counts up. A write conflicts when
    /// the stored revision is not the one this client last read or wrote (another device wrote in
    /// between), or when the stored format version is newer than the one written; the caller's
    /// merge function then gets (the data being written, the stored data), and what it returns is
    /// written (null keeps the stored data and the write fails).
    /// </summary>
    public static class KeyValueStore
    {
        private static readonly Dictionary<string, long> knownRevisions = new Dictionary<string, long>();

        public static IEnumerator<SbsReadResult> ReadFromBucket(string bucket, string userId, int timeout)
        {
            SBS.Networking.NoteAnswer();
            var path = BucketPath(userId, bucket);
            var stored = StoredBucket.Read(path);
            knownRevisions[path] = stored == null ? 0 : stored.Revision;
            Debug.Log(string.Format("[SBS] read bucket {0} of {1}: {2}", bucket, userId,
                stored == null ? "empty" : "revision " + stored.Revision));
            yield return new SbsReadResult(stored == null ? null : stored.Data);
        }

        public static IEnumerator<SbsWriteResult> WriteJsonToBucket(string bucket, string json, int version,
            Func<ISbsData, ISbsData, ISbsData> merge)
        {
            SBS.Networking.NoteAnswer();
            var userId = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
            var path = BucketPath(userId, bucket);
            var stored = StoredBucket.Read(path);
            long storedRevision = stored == null ? 0 : stored.Revision;
            long knownRevision;
            knownRevisions.TryGetValue(path, out knownRevision);

            ISbsData data = new SbsData(json, version);
            if (stored != null && (storedRevision != knownRevision || stored.Data.Version > version))
            {
                Debug.Log(string.Format("[SBS] bucket {0} of {1} changed on the server (revision {2}, known {3}): merging",
                    bucket, userId, storedRevision, knownRevision));
                data = merge == null ? data : merge(data, stored.Data);
                if (data == null)
                {
                    knownRevisions[path] = storedRevision;
                    yield return new SbsWriteResult(false, stored.Data);
                    yield break;
                }
            }

            new StoredBucket(data, storedRevision + 1).Write(path);
            knownRevisions[path] = storedRevision + 1;
            Debug.Log(string.Format("[SBS] wrote bucket {0} of {1}: revision {2}", bucket, userId, storedRevision + 1));
            yield return new SbsWriteResult(true, data);
        }

        private static string BucketPath(string userId, string bucket)
        {
            return Path.Combine(SbsFolder.Get("buckets", userId), SbsFolder.SafeName(bucket) + ".json");
        }

        /// <summary>
        /// A bucket file: {"version": n, "revision": n, "modified": "...", "data": "&lt;the JSON text&gt;"}.
        /// </summary>
        private class StoredBucket
        {
            public StoredBucket(ISbsData data, long revision)
            {
                Data = data;
                Revision = revision;
            }

            public ISbsData Data { get; private set; }

            public long Revision { get; private set; }

            public static StoredBucket Read(string path)
            {
                if (!File.Exists(path))
                {
                    return null;
                }

                var file = JObject.Parse(File.ReadAllText(path));
                var data = new SbsData((string) file["data"], (int) file["version"]);
                return new StoredBucket(data, (long) file["revision"]);
            }

            public void Write(string path)
            {
                var file = new JObject
                {
                    { "version", Data.Version },
                    { "revision", Revision },
                    { "modified", DateTime.UtcNow.ToString("o") },
                    { "data", Data.Data }
                };
                File.WriteAllText(path, file.ToString());
            }
        }
    }

    /// <summary>
    /// Receipt validation by the server. It answers "not paid" (Failure) unless a test sets
    /// AnswerPaid, and then Success.
    /// </summary>
    public static class PaymentValidation
    {
        /// <summary>
        /// Test hook: while set, every receipt validates as paid.
        /// </summary>
        public static bool AnswerPaid { get; set; }

        public static IEnumerator<PaymentValidationResult> ValidateAppStoreReceipt(string receiptInBase64,
            Dictionary<string, object> trackingData, string transactionId, string bundleId)
        {
            return Validate("appstore", transactionId);
        }

        /// <summary>
        /// For the Google Play store: the receipt's JSON and its signature.
        /// </summary>
        public static IEnumerator<PaymentValidationResult> ValidateGooglePlayReceipt(string receiptJson, string signature,
            Dictionary<string, object> trackingData)
        {
            return Validate("googleplay", receiptJson);
        }

        private static IEnumerator<PaymentValidationResult> Validate(string store, string receipt)
        {
            SBS.Networking.NoteAnswer();
            var result = AnswerPaid ? PaymentValidationResult.Success : PaymentValidationResult.Failure;
            Debug.Log(string.Format("[SBS] payment validation ({0}, {1}): {2}", store, receipt, result));
            yield return result;
        }
    }
}
