// Stand-in for USToolKit's FormatStr: a pooled string formatter. Alloc takes a composite format string,
// each BeginSection gives the next argument ({0}, {1}, ...), ToString formats them, and Dealloc returns the
// formatter to the pool.
using System.Collections.Generic;

namespace USToolKit
{
    public class FormatStr
    {
        static readonly Stack<FormatStr> pool = new Stack<FormatStr>();

        readonly List<object> args = new List<object>();
        string format;

        public static FormatStr Alloc(string format)
        {
            FormatStr str = pool.Count > 0 ? pool.Pop() : new FormatStr();
            str.format = format;
            return str;
        }

        public static void Dealloc(FormatStr str)
        {
            str.format = null;
            str.args.Clear();
            pool.Push(str);
        }

        public void BeginSection(object arg)
        {
            args.Add(arg);
        }

        public override string ToString()
        {
            return string.Format(format, args.ToArray());
        }
    }
}
