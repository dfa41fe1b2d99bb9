// 替身：外部程序框架中程序只用 using 引入、不用其中类型的命名空间。
// C# 里命名空间要有类型才存在，所以每个放一个空的内部类。
namespace Syromex.Express
{
    internal static class NamespaceHolder { }
}
namespace Syromex.Express.IO
{
    internal static class NamespaceHolder { }
}
namespace Syromex.MobileGo.iOSMap
{
    internal static class NamespaceHolder { }
}
namespace Syromex.DrFoneBase.Utility
{
    internal static class NamespaceHolder { }
}
namespace Syromex.FixiOSDevice.Propgress
{
    internal static class NamespaceHolder { }
}
namespace WsAppFoundation
{
    internal static class NamespaceHolder { }
}
namespace WsAppFoundation.Configuration
{
    internal static class NamespaceHolder { }
}
namespace ZALRELIN.Device.CommonUtil
{
    internal static class NamespaceHolder { }
}
