/*
 * Walks the runtime type and each of its base types, and assigns null through reflection to every
 * instance field whose type derives from object. Any field type except object itself passes that
 * IsSubclassOf test.
 */
using System;
using System.Reflection;

public class MRelease
{
    public static void ClearAllObjectPoint(object obj)
    {
        Type type = obj.GetType();

        while (type != null)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public); //得到所有的FieldInfo

            foreach (FieldInfo field in fields)
            {
                if (!(field.IsStatic)) //忽略全局变量
                {
                    if (field.FieldType.IsSubclassOf(typeof(object))) //如果这个对象是类类型
                    {
                        field.SetValue(obj, null); //设置为空，让GC即时处理
                    }
                }
            }
            type = type.BaseType; //得到这个类型的超类
        }
    }
}
