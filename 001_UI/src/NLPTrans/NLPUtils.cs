/*
 * A lazily made single instance sends one server request per call to TranslateAsyc. The reply
 * handler reduces the answer to a success flag, the translated text and a language, and hands
 * those three to the caller's callback. A status object records the request and moves from Waiting
 * to Success or Failed when the reply arrives.
 */
using System;
using System.Collections;

namespace NLPTrans {
    /// <summary>
    /// Machine translation of chat texts through the game server ("chat:translate" {text, target,
    /// source, uid, case}); the reply's payload gives the text and the language it was read as.
    /// </summary>
    public class NLPUtils {
        private static NLPUtils _instance;

        /// <summary>
        /// The first read creates the instance, and later reads return that same object.
        /// </summary>
        public static NLPUtils Instance {
            get {
                if (_instance == null) {
                    _instance = new NLPUtils();
                }
                return _instance;
            }
        }

        /// <summary>
        /// onResult receives (ok, text, language). On failure the text is empty and the language is
        /// the sourceLanguage passed in.
        /// </summary>
        public void TranslateAsyc(string source, string targetLanguage, string sourceLanguage, string uid, string usingCase, Action<bool, string, string> onResult) {
            MsgTranslateStatus status = new MsgTranslateStatus();
            status.source = source;
            status.targetLanguage = targetLanguage;
            status.usingCase = usingCase;
            status.respStatus = MsgResponseStatus.Waiting;
            status.onResult = onResult;
            Hashtable postData = new Hashtable();
            postData["text"] = source;
            postData["target"] = targetLanguage;
            postData["source"] = sourceLanguage;
            postData["uid"] = uid;
            postData["case"] = usingCase;
            RequestManager.inst.SendRequest("chat:translate", postData, (ret, data) => {
                Hashtable payload = data as Hashtable;
                // A reply counts as success only if ret is true, the data is a Hashtable and it
                // carries a non-null "text". A reply without "text" counts as failed even when ret
                // is true.
                bool ok = ret && payload != null && payload["text"] != null;
                status.respStatus = ok ? MsgResponseStatus.Success : MsgResponseStatus.Failed;
                if (status.onResult != null) {
                    // The language falls back to sourceLanguage when the reply has no "language".
                    // For example, source "en" with the reply {text: "Hola"} gives (true, "Hola",
                    // "en").
                    status.onResult(ok, ok ? payload["text"].ToString() : string.Empty, ok && payload["language"] != null ? payload["language"].ToString() : sourceLanguage);
                }
            });
        }
    }
}
