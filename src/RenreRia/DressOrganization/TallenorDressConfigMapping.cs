/*
 * ScriptableObject asset type holding a dress's properties, tags, random properties, discolor
 * count, asset category and scene name.
 */
using TabTale.Zenmenia;

using UnityEngine;


namespace RenreRia.DressOrganization
{
    public class TallenorDressConfigMapping : ScriptableObject
    {
        public DressProperty[] dressProperty;
        public string dressTags;
        public DressRandomProperty[] randomProperty;
        public int dressDiscolorNumber;
        public AssetCategoryType category;
        public string dressScene;
    }
}
