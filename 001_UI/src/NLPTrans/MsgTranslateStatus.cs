/*
 * Bundles one translation request's source text, target language, use case and response status
 * with a callback taking a bool and two strings.
 */
using System;

namespace NLPTrans {
    public class MsgTranslateStatus {
        public string source;
        public string targetLanguage;
        public string usingCase;
        public MsgResponseStatus respStatus;
        public System.Action<bool, string, string> onResult;
    }
}
