/*
 * Model contract: Init, Clear, a settable presenter, a Name, and network messages keyed by short
 * id.
 */
using UnityEngine;

public interface IModel
{
    void Init();
    void Clear();
    Presenter presenter
    {
        get; set;
    }
    string Name
    {
        get;
    }
    void RegistNetMessage();
    void SendNetMsg(short msgid);

    void PreViewData(string[] param);
}
