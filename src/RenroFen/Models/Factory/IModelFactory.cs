/*
 * Factory contracts that build a T1 model from one or two data-layer instances.
 */
using System.Runtime.CompilerServices;
using RenroFen.Models.SpeechRecognition;

namespace RenroFen.Models.Factory
{
    public interface IModelFactory<T1, T2>
    {
        T1 CreateInstance(T2 dataLayerInstance);
    }

    public interface IModelFactory<T1, T2, T3>
    {
        T1 CreateInstance(T2 dataLayerInstance, T3 dataLayerInstance2);
    }
}
