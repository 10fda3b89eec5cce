// 脚本里 using 了这几个命名空间，但没有用到里面的东西。C# 的命名空间里至少要有一个类型才存在，
// 所以各放一个空的内部类型占位。
namespace StriveEnums
{
	/// <summary>
	/// An empty type gives the namespace at least one member, so its using directives compile.
	/// </summary>
	internal static class StriveEnumsPlaceholder
	{
	}
}

namespace StriveEnum_CharacterInfo
{
	internal static class StriveEnumCharacterInfoPlaceholder
	{
	}
}

namespace GameExtensions
{
	internal static class GameExtensionsPlaceholder
	{
	}
}
