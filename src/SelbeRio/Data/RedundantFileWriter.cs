/*
 * A persistent singleton that writes a file and then reads it back. It optionally checks that the
 * text parses as JSON and compares it with what was written. A failed attempt is retried at the
 * end of the frame through a coroutine, up to a retry limit. A new write to a path first cancels
 * any pending retry for that path, so the newest contents win.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data {
    public class RedundantFileWriter : MonoBehaviour {

        private static RedundantFileWriter instance;

        private List<DelayedWriteReference> writes = new List<DelayedWriteReference>();

        private void Awake() {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Creates a GameObject carrying this component on first use. Awake then stores the
        /// instance and keeps it across scene loads.
        /// </summary>
        public static RedundantFileWriter getInstance() {
            if (instance == null) {
                GameObject go = new GameObject();
                go.name = "REDUNDANT_FILE_WRITER";
                instance = go.AddComponent<RedundantFileWriter>();
            }
            return instance;
        }

        /// <summary>
        /// Each retry is allowed while retryCount is at most 3. A first call with 0 that keeps
        /// failing runs attempts 0 through 4, five in total, and then logs an error.
        /// </summary>
        private const int MAX_RETRY_COUNT = 3;

        public void WriteFile(string path, string contents, bool testJSON = false, bool encrypted = false, int retryCount = 0) {
            
            // Matches are collected first and removed in a second loop, because the list cannot be
            // changed while it is being enumerated.
            List<DelayedWriteReference> currentWrites = new List<DelayedWriteReference>();

            foreach (DelayedWriteReference write in writes) {
                if (write.path == path) {
                    currentWrites.Add(write);
                }
            }

            foreach (DelayedWriteReference write in currentWrites) {
                StopCoroutine(write.delay);
                writes.Remove(write);
            }

            bool success = true;

            FileCrypto crypto = new FileCrypto();

            if (encrypted) {
                // From here contents holds ciphertext, so the later comparison checks the raw file
                // text against the ciphertext.
                contents = crypto.Encrypt(contents);
            }

            try {
                using (StreamWriter sw = new StreamWriter(path)) {
                    sw.Write(contents);
                    sw.Flush();
                }
            } catch {
                success = false;
            }

            TextReader reader = null;

            string contentRead = string.Empty;

            try {
                using (reader = new StreamReader(path)) {
                    contentRead = reader.ReadToEnd();
                }
            } catch {
                success = false;
            }

            if (testJSON && success) {
                try {
                    using (reader = new StreamReader(path)) {
                        if (encrypted) {
                            // Encrypted files are decrypted before parsing, so the check covers
                            // both the ciphertext and the JSON inside it.
                            JSON.Parse(crypto.Decrypt(contentRead));
                        } else {
                            JSON.Parse(contentRead);
                        }
                    }
                } catch {
                    if (reader != null) reader.Close();
                    success = false;
                }
            }

            if (success) {
                // Even a file that parses counts as failed unless it reads back exactly as
                // written.
                if (contentRead != contents) {
                    success = false;
                }
            }

            if (!success) {
                if (retryCount <= MAX_RETRY_COUNT) {
                    Debug.LogWarning("Write to: " + path + " failed temporaraly, will retry next frame.(retry count: " + retryCount + ")");
                    // Encrypted contents are decrypted back to plaintext because WriteFile
                    // encrypts again on the retry. The coroutine reference is kept so that a later
                    // write to the same path can stop it.
                    writes.Add(new DelayedWriteReference(StartCoroutine(DelayWrite(path, encrypted ? crypto.Decrypt(contents) : contents, testJSON, encrypted, retryCount + 1)), path));
                } else {
                    Debug.LogError("Write to: " + path + " failed permenantly!");
                }
            }
        }

        /// <summary>
        /// Waits for the end of the current frame, then tries the write again with the retry count
        /// it was given.
        /// </summary>
        public IEnumerator DelayWrite(string path, string contents, bool testJSON = false, bool encrypted = false, int retryCount = 0) {
            yield return new WaitForEndOfFrame();
            WriteFile(path, contents, testJSON, encrypted, retryCount);
        }

        /// <summary>
        /// Pairs a pending retry coroutine with its path, so writes can find and cancel retries for
        /// that file.
        /// </summary>
        private class DelayedWriteReference {
            public Coroutine delay;
            public string path;

            public DelayedWriteReference(Coroutine delay, string path) {
                this.delay = delay;
                this.path = path;
            }
        }
    }
}
