namespace TabTale.Zenmenia
{
	/// <summary>
	/// Parsed by name from an item's category text, so members are spelled as the config writes them; the
	/// prefix before the first underscore names the scene ("Dressup" names are tested with Contains).
	/// </summary>
	public enum AssetCategoryType
	{
		None,
		Basic_Head,
		Basic_Body,
		Basic_Hand,
		Dressup_Dress,
		Dressup_Outfit,
		Dressup_Tops,
		Dressup_Bottoms,
		Dressup_Hair,
		Dressup_Headwear,
		Dressup_Shoes,
		Makeup_Eyebrow,
		Makeup_EyeShadow,
		Makeup_Lipstick,
		Makeup_Lipgloss,
		Makeup_Cheek,
		Makeup_Painting,
		Makeup_Eyelash,
		Makeup_Eyeline,
		Makeup_Eye,
		Nail_Shape,
		Nail_Polish,
		Nail_Pattern,
		Nail_Ring,
		Nail_Accessories,
		Nail_Nail_1,
		Nail_Nail_2,
		Nail_Nail_3,
		Nail_Nail_4,
		Nail_Nail_5,
		Spa_Cleanser,
		Spa_Mask,
		Spa_Pimple,
		Spa_PimpleSwab,
		Spa_Nosestrip,
		Spa_Steam,
		Spa_Pouch,
		Spa_Concealer,
		Spa_Perfume,
		Photo_AlbumImage,
		Photo_BgTxture,
	}
}
