/*
 * Turns an action into a lightweight element made of a type and an ID, so it can be compared with
 * interface elements. The ID is the last character of the target parsed as an integer, so a target
 * "lesson4" gives 4. Only one digit is read, so "lesson12" gives 2. A target ending in a non-digit
 * throws FormatException, and an empty target throws ArgumentOutOfRangeException.
 */
using UnityEngine;


namespace SelbeRio.Interface.InterfacePlayList
{
    public class InterfaceActionNameParser : IInterfaceActionNameParser
    {
        public SelbeRio.Interface.CapitolInterface.IElement parse(InterfaceAction action)
        {
            // NONE and NON_VISUAL actions have no element, so callers must handle null.
            if (action.type == ActionType.NONE || action.subType == ActionSubType.NON_VISUAL)
            {
                return null;
            }

            // get last char in target name
            int targetID = int.Parse(action.target.Substring(action.target.Length-1));
        
            // Only a MOVIE with the PART subtype becomes a LESSON. Every other visual action,
            // including CHAPTER and JUMPER, maps to GAME.
            SelbeRio.Interface.CapitolInterface.CapElementType type;
            if (action.type == ActionType.MOVIE)
            {
                if (action.subType == ActionSubType.PART)
                    type = SelbeRio.Interface.CapitolInterface.CapElementType.LESSON;
                else
                {
                    type = SelbeRio.Interface.CapitolInterface.CapElementType.GAME;
                }
            }
            else
            {
                type = SelbeRio.Interface.CapitolInterface.CapElementType.GAME;
            }

            return new VirtualElement(type, targetID);
        }

    }

    /// <summary>
    /// A plain element holding only a type and an ID, used to match actions against interface
    /// elements.
    /// </summary>
    public class VirtualElement : SelbeRio.Interface.CapitolInterface.IElement
    {
        private SelbeRio.Interface.CapitolInterface.CapElementType type;
        private int ID;
        public VirtualElement(SelbeRio.Interface.CapitolInterface.CapElementType type, int ID)
        {
            this.type = type;
            this.ID = ID;
        }

        public SelbeRio.Interface.CapitolInterface.CapElementType getElementType()
        {
            return type;
        }

        public int getElementID()
        {
            return ID;
        }

        public bool isSameElementMetadata(SelbeRio.Interface.CapitolInterface.IElement b)
        {
            // Two elements match when both their ID and their type are equal. Anything else an
            // element holds is ignored.
            return (b.getElementID() == this.ID) && (b.getElementType() == this.type);
        }
    }
}
