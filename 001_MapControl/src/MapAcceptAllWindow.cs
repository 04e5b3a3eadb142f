/*
 * Window that lists the ObjData entries passed in ToAcceptAllWinfowPara and hands them to
 * AcceptAllList.Setup on open; Close only closes it.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapAcceptAllWindow : WindowBase
{

    [SerializeField]
    protected AcceptAllList acceptAllList;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);

        var para = p as ToAcceptAllWinfowPara;
        acceptAllList.Setup(para.ObjDatas);
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}

public class ToAcceptAllWinfowPara : WindowParameter
{
    public List<ObjData> ObjDatas;
    public ToAcceptAllWinfowPara(List<ObjData> datas)
    {
        this.ObjDatas = datas;
    }
}
