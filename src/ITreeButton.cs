/*
 * Contract for a tree menu button, set up from IModeData and a TreeMenuView, then cleared.
 */
using System;

/// <summary>
/// 树形按钮接口
/// </summary>
public interface ITreeButton
{
	int Index{get;set;}


    void OnInit(IModeData _tmdb,TreeMenuView _menuView);

    void OnClear();
}
