/*
 * StateModel over DressCodesStateData that adds no members of its own.
 */
namespace TabTale.Zenmenia
{
    public class DressCodesStateModel : StateModel<DressCodesStateData>
    {


        public DressCodesStateModel()
        {

        }


    }
}
