/*
 * Serves a fixed set of five captioned photo items from one static array, by index and by count.
 */
namespace MSDS_TDS_Library.Adapters
{
    public class Item
    {
        public int mPhotoID { get; set; }
        public string mCaption { get; set; }
    }

    public class ItemWrapper
    {
        static Item[] listPhoto = new Item[]
        {
            new Item {mPhotoID =  1, mCaption =  "Robin 1"},
            new Item {mPhotoID =  2, mCaption =  "Robin 2"},
            new Item {mPhotoID =  3, mCaption =  "Robin 3"},
            new Item {mPhotoID =  4, mCaption =  "Robin 4"},
            new Item {mPhotoID =  5, mCaption =  "Robin 5"},
        };

        private Item[] photos;

        public ItemWrapper()
        {
            // Every wrapper points at the same static array, so a change to one item shows in all
            // wrappers.
            photos = listPhoto;
        }

        public int numPhoto { get { return photos.Length; } }

        public Item this[int i]
        {
            get { return photos[i]; }
        }

    }

}
