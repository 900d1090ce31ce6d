// Stand-in for the Unity engine: the UI text.
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text { get; set; }
}
