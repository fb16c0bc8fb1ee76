namespace Licensing;

internal sealed class WindowInfo<TWindow, TTitle, TClassName>(TWindow window, TTitle title, TClassName className)
{
    public TWindow window { get; } = window;
    public TTitle title { get; } = title;
    public TClassName className { get; } = className;
}

internal sealed class WindowDescriptor<TWindow, TClassName, TVisible, TBounds>(TWindow window, TClassName className, TVisible visible, TBounds bounds)
{
    public TWindow window { get; } = window;
    public TClassName className { get; } = className;
    public TVisible visible { get; } = visible;
    public TBounds bounds { get; } = bounds;
}

internal sealed class TopLevelWindowInfo<TWindow, TPid, TOwner, TOwnerPid, TClassName, TOwnerClassName, TOwned, TVisible, TStyle, TBounds, TMonitor, TChildren>(TWindow window, TPid pid, TOwner owner, TOwnerPid ownerPid, TClassName className, TOwnerClassName ownerClassName, TOwned owned, TVisible visible, TStyle style, TBounds bounds, TMonitor monitor, TChildren children)
{
    public TWindow window { get; } = window;
    public TPid pid { get; } = pid;
    public TOwner owner { get; } = owner;
    public TOwnerPid ownerPid { get; } = ownerPid;
    public TClassName className { get; } = className;
    public TOwnerClassName ownerClassName { get; } = ownerClassName;
    public TOwned owned { get; } = owned;
    public TVisible visible { get; } = visible;
    public TStyle style { get; } = style;
    public TBounds bounds { get; } = bounds;
    public TMonitor monitor { get; } = monitor;
    public TChildren children { get; } = children;
}

internal sealed class BrowserHostInfo<TBrowserPid, THostPid, THostWindow, TWindows>(TBrowserPid browserPid, THostPid hostPid, THostWindow hostWindow, TWindows windows)
{
    public TBrowserPid browserPid { get; } = browserPid;
    public THostPid hostPid { get; } = hostPid;
    public THostWindow hostWindow { get; } = hostWindow;
    public TWindows windows { get; } = windows;
}

internal sealed class PhaseInfo<TPhase, TWindow, TVisible, TScreen>(TPhase phase, TWindow window, TVisible visible, TScreen screen)
{
    public TPhase phase { get; } = phase;
    public TWindow window { get; } = window;
    public TVisible visible { get; } = visible;
    public TScreen screen { get; } = screen;
}

internal sealed class TreeNodeInfo<TDepth, TName, TType, TPid, TWindow>(TDepth depth, TName name, TType type, TPid pid, TWindow window)
{
    public TDepth depth { get; } = depth;
    public TName name { get; } = name;
    public TType type { get; } = type;
    public TPid pid { get; } = pid;
    public TWindow window { get; } = window;
}

internal sealed class ChildNodeInfo<TChild, TName, TType, TPid, TWindow>(TChild child, TName name, TType type, TPid pid, TWindow window)
{
    public TChild child { get; } = child;
    public TName name { get; } = name;
    public TType type { get; } = type;
    public TPid pid { get; } = pid;
    public TWindow window { get; } = window;
}

internal sealed class TabInfo<TTab, TType>(TTab tab, TType type)
{
    public TTab tab { get; } = tab;
    public TType type { get; } = type;
}

internal sealed class ButtonInvoke<TName, TType, TInvoke>(TName name, TType type, TInvoke invoke)
{
    public TName name { get; } = name;
    public TType type { get; } = type;
    public TInvoke invoke { get; } = invoke;
}

internal sealed class PopupInfo<TPopup, TType>(TPopup popup, TType type)
{
    public TPopup popup { get; } = popup;
    public TType type { get; } = type;
}

internal sealed class ChildEntry<TChild, TType>(TChild child, TType type)
{
    public TChild child { get; } = child;
    public TType type { get; } = type;
}

internal sealed class FullscreenResult<TOk, TFullscreen>(TOk ok, TFullscreen fullscreen)
{
    public TOk ok { get; } = ok;
    public TFullscreen fullscreen { get; } = fullscreen;
}

internal sealed class OkResult<TOk>(TOk ok)
{
    public TOk ok { get; } = ok;
}

internal sealed class LinkResult<TOk, TUrl>(TOk ok, TUrl url)
{
    public TOk ok { get; } = ok;
    public TUrl url { get; } = url;
}
