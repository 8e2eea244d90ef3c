using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

//用于Drag-Drop产生的object下落的界面属性类
public class DropPropertyAttribute : PropertyAttribute
{
    public enum Type {
        Position = 0,
        Rotation = 1,
        LossyScale = 2,
        LocalPosition = 3,
        LocalRotation = 4,
        LocalScale = 5,
    }
    public Type type;
    public DropPropertyAttribute() { }
    public DropPropertyAttribute(Type _type) { type = _type; }
}
