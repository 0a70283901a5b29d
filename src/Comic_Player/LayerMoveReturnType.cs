namespace ThirtySevenDaysToDie.Comic_Player
{
    // done when layer is changed but object isn't found or object is at the very top or very bottom of list
    public enum LayerMoveReturnType
    {
        /// <summary>
        /// Results of moving a comic object one layer; only OK means the layer actually changed.
        /// </summary>
        OK,									// success!
        Object_Not_An_Image,				// Object isn't an image (sound type object can't do layering like an image, since sounds are not visible)
        Object_Not_Found,					// object with that tag doesn't exist
        Object_Already_At_Top_Layer,		// Object is at the very top of layer list (0), can't be raised any higher!
        Object_Already_At_Bottom_Layer,		// Object is at the very bottom of layer list (ObjectList.length - 1)
    }
}
