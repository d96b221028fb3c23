// Stands in for UnityEngine.Timeline: the game only names the namespace in a using directive, and a
// referenced namespace needs a type to exist.
namespace UnityEngine.Timeline
{
	class Placeholder { }
}
