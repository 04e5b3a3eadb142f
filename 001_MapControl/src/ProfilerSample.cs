using UnityEngine.Profiling;
using USToolKit;

/// <summary>
/// Unity Profiler的自定义Sample扩展；建议只在代码路径上基本固定的情况下使用；因为该方法需要在母线上动态分配内存生成对应字符串，所以会有一点内存开销
/// </summary>
public class ProfilerSample
{
    /// <summary>
    /// 编译宏开关，不打包的时候打开，可在内部打印常用堆栈信息
    /// </summary>
    public static bool EnableProfilerSample = true;
    /// <summary>
    /// 编译宏开关，不打包的时候打开，可开启内部的FormatStr功能
    /// </summary>
    public static bool EnableFormatStringOutput = true;

    public static void BeginSample(string name)
    {
#if DEVELOPMENT_BUILD || UNITY_EDITOR
        if (EnableProfilerSample)
        {
            Profiler.BeginSample(name);
        }
#endif
    }

    public static void BeginSample(string formatName, params object[] args)
    {
#if DEVELOPMENT_BUILD || UNITY_EDITOR
        if (EnableProfilerSample)
        {
            FormatStr format = FormatStr.Alloc(formatName);
            for (int i = 0; i < args.Length; i++)
                format.BeginSection(args[i]);
            string str = format.ToString();
            FormatStr.Dealloc(format);
            BeginSample(str);
        }
#endif
    }

    public static void EndSample()
    {
#if DEVELOPMENT_BUILD || UNITY_EDITOR
        if (EnableProfilerSample)
        {
            Profiler.EndSample();
        }
#endif
    }
}
