/*
 * A Presenter that passes relationship-check results to the finish view. It does so only while a
 * view is open and the "finish" view casts to FinishView; otherwise the data is dropped.
 */
using protobuf;


namespace ELMEREX
{
    public class FinishPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }
        public void OnCheckRelationShip(pbKvs kvs)
        {
            if(HasOpenView())
            {
                var fview = GetView("finish") as FinishView;
                if(fview != null)
                {
                    fview.OnCheckRelation(kvs);
                }
            }
        }
    }
}
