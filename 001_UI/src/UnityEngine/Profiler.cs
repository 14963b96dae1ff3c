/*
 * Gives the UnityEngine.Profiler sample calls empty bodies, so BeginSample and EndSample do
 * nothing. The per-frame sample limit still reads and writes the UnityEngine.Profiling value.
 */
using UnityEngine.Profiling;
namespace UnityEngine
{
    
    
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }
        
        public static void EndSample()
        {
            return;
        }
        
        public static int maxNumberOfSamplesPerFrame
        {
            get
            {
                return UnityEngine.Profiling.Profiler.maxNumberOfSamplesPerFrame;
            }
            set
            {
                UnityEngine.Profiling.Profiler.maxNumberOfSamplesPerFrame = value;
            }
        }
    }
}
