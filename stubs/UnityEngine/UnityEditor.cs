// Stand-in for Unity's editor assembly: src/ names the namespace and uses nothing from it.
namespace UnityEditor { }
