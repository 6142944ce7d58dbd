/*
 * Base for skill frame actions: init stores the owning effect and frame config, which subclasses
 * read in begin, so init must be called first. begin sets a started flag and returns early on a
 * repeat call, though subclasses still run their own code after calling it. By default update
 * returns false, end sets IsEnd, interrupt simply calls end, and the cant_* flags are false.
 */
using ELMEREX;


public class action_processor
{
    protected Effect _effect;
    protected config_skill_frame _frame;
    private bool _begin;
    private bool _end;

    public action_processor()
    {
    }

    public virtual void init(Effect effect, config_skill_frame frame)
    {
        _effect = effect;
        _frame = frame;
    }

    public virtual void begin()
    {
        if (_begin)
        {
            return;
        }
        _begin = true;
    }

    public virtual bool update(int current_skill_frame, float time)
    {
        return false;
    }

    public bool IsEnd
    {
        get
        {
            return _end;
        }
    }

    public virtual void end()
    {
        _end = true;
    }

    public config_skill_frame frame
    {
        get
        {
            return _frame;
        }
    }

    public virtual bool cant_move
    {
        get
        {
            return false;
        }
    }

    public virtual bool cant_rotate
    {
        get
        {
            return false;
        }
    }

    public virtual bool cant_control
    {
        get
        {
            return false;
        }
    }

    public virtual void interrupt()
    {
        end();
    }
}
