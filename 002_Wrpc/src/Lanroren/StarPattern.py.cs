/*
 * The All getter returns a new T whose Pattern is this one plus ".*", so "a.b" gives "a.b.*".
 */
namespace Lanroren {
    public class StarPattern<T> : IPattern where T : IPattern, new() {
        public string Pattern { get; set; }

        public T All {
            get {
                var newPattern = new T();
                newPattern.Pattern = Pattern + ".*";
                return newPattern;
            }
        }
    }
}
