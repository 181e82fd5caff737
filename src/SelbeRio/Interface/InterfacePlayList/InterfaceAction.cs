/*
 * Describes one playlist step as a type, a subtype and a target name. It converts itself to an
 * interface element through a name parser, which is created on first use when the constructor did
 * not run.
 */
using System;

namespace SelbeRio.Interface.InterfacePlayList
{
    [Serializable]
    public class InterfaceAction
    {
        public ActionType type;
        public ActionSubType subType;
        public string target;

        /// <summary>
        /// This field is not public, so it is not restored when the action is deserialized. That is
        /// why the property below creates it when it is null.
        /// </summary>
        private IInterfaceActionNameParser _parser;

        public InterfaceAction(ActionType type, string target, ActionSubType subType = ActionSubType.NONE)
        {
            this.type = type;
            this.target = target;
            this.subType = subType;
            _parser = new InterfaceActionNameParser();
        }

        // the parser is created again when the action was deserialized
        public IInterfaceActionNameParser parser
        {
            get
            {
                if (_parser == null)
                {
                    _parser = new InterfaceActionNameParser();
                }
                return _parser;
            }
        }

        public SelbeRio.Interface.CapitolInterface.IElement parseName()
        {
            return parser.parse(this);
        }

        public override string ToString()
        {
            // Produces the format "target - type - subType". For example, an action with target
            // "x3", type MOVIE and subtype PART gives "x3 - MOVIE - PART".
            return target + " - " + type.ToString() + " - " + subType.ToString();
        }
    }
}
