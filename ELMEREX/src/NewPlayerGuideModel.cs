/*
 * Implements IModel under the key "newplayerguide" outside the ELMEREX namespace, with a presenter
 * slot and empty lifecycle and network methods, so it stores nothing.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

public class NewPlayerGuideModel : IModel
{
    Presenter _presenter;
    public NewPlayerGuideModel()
    {
    }

    public string Name
    {
        get
        {
            return "newplayerguide";
        }
    }
    public Presenter presenter
    {
        get
        {
            return _presenter;
        }
        set
        {
            _presenter = value;
        }
    }

    public void Clear()
    {

    }

    public void Init()
    {

    }

    public void RegistNetMessage()
    {
        
    }

    public void SendNetMsg(short msgid)
    {

    }

    public void PreViewData(string[] param)
    {

    }
}
