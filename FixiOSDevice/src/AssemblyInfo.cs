using System.Runtime.CompilerServices;

// 测试工程要用到内部类（Global、Configs 等）
[assembly: InternalsVisibleTo("Tests")]
