namespace UI.GameUi.GameDialogs
{
    /// <summary>
    /// What the game help dialog shows: the list of categories, the items of one category or one selected item.
    /// </summary>
    public enum HelpScreenState
    {
        Categories,
        Items,
        SelectedItem
    }
}
