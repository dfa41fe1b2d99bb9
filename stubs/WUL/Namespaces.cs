// 替身：外部库 WUL 中程序只用 using 引入、不用其中类型的命名空间。
// C# 里命名空间要有类型才存在，所以每个放一个空的内部类。
namespace WUL
{
    internal static class NamespaceHolder { }
}
namespace WUL.ComInterop
{
    internal static class NamespaceHolder { }
}
namespace WUL.Apps
{
    internal static class NamespaceHolder { }
}
namespace WUL.Apps.UI
{
    internal static class NamespaceHolder { }
}
namespace WUL.ToDo
{
    internal static class NamespaceHolder { }
}
namespace WUL.UnZip
{
    internal static class NamespaceHolder { }
}
