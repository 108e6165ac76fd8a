/// <summary>
/// Moving the cursor switches the target TextInputMenuRoot to page Index; InputText returns that
/// target's typed name.
/// </summary>
public class TextTypeMenuRoot : MenuRoot
{
    protected override void IndexSetting()
    {
        base.IndexSetting();
        ((TextInputMenuRoot)CurrentItem.MoveTargetObj).TextListNum = Index;
    }

    public string InputText
    {
        get
        {
            return ((TextInputMenuRoot)CurrentItem.MoveTargetObj).CharaName;
        }
    }
}
