// Hidden strings: each member holds its own name, an opaque key (axes, buttons, tags, messages).
public static class 咱
{
    /// <summary>
    /// nameof makes each value the member's own identifier, so renaming a member changes its
    /// string. As a const, the value is compiled into every place that uses it.
    /// </summary>
    public const string 凜 = nameof(凜);
    public const string 凝 = nameof(凝);
    public const string 凞 = nameof(凞);
    public const string 凟 = nameof(凟);
    public const string 几 = nameof(几);
    public const string 凡 = nameof(凡);
    public const string 凢 = nameof(凢);
    public const string 凣 = nameof(凣);
    public const string 凤 = nameof(凤);
    public const string 凥 = nameof(凥);
    public const string 処 = nameof(処);
    public const string 凧 = nameof(凧);
    public const string 凨 = nameof(凨);
    public const string 凩 = nameof(凩);
    public const string 凪 = nameof(凪);
    public const string 凫 = nameof(凫);
    public const string 凬 = nameof(凬);
    public const string 凭 = nameof(凭);
    public const string 凮 = nameof(凮);
    public const string 凯 = nameof(凯);
    /// <summary>
    /// Build assigns 凰 through 凷 as the tags of the eight voxel prefabs, in order, and 凬 as the
    /// player's tag, so these values must stay distinct for tag checks to tell them apart.
    /// </summary>
    public const string 凰 = nameof(凰);
    public const string 凱 = nameof(凱);
    public const string 凲 = nameof(凲);
    public const string 凳 = nameof(凳);
    public const string 凴 = nameof(凴);
    public const string 凵 = nameof(凵);
    public const string 凶 = nameof(凶);
    public const string 凷 = nameof(凷);
    public const string 剻 = nameof(剻);
    public const string 剼 = nameof(剼);
    public const string 剽 = nameof(剽);
    public const string 勖 = nameof(勖);
    public const string 勗 = nameof(勗);
    public const string 勘 = nameof(勘);
    public const string 務 = nameof(務);
}
