/*
 * Holds a coupon's id, description, enabled flag and image for data binding, each setter going
 * through SetProperty. RetrieveImage loads the stored JPEG by URL when HasImage is set, and
 * UploadImageFile sends a newly selected Image and then clears NewImageSelected.
 */
using POSCelulares_WPF.Internal;
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace POSCelulares_WPF.Models
{
	public class Cupon : BindableBase
	{
		private int _id;
		private BitmapSource _image;
		private bool _isEnabled;
		private bool _hasImage;
		private string _description;
		private bool _newImageSelected;

		public Cupon()
		{
		}

		public Cupon(int id) 
			: this()
		{
			this.Id = id;
		}

		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		public BitmapSource? Image
		{
			get => _image;
			set => SetProperty(ref _image, value);
		}

		public bool HasImage 
		{
			get => _hasImage;
			set => SetProperty(ref _hasImage, value);
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set => SetProperty(ref _isEnabled, value);
		}

		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		//
		// this is to know if we should upload the image during save
		//
		public bool NewImageSelected
		{
			get => _newImageSelected;
			set => SetProperty(ref _newImageSelected, value);
		}

		public void RetrieveImage()
		{
			if (!this.HasImage)
			{
				return;
			}

			// The path joins the API base URL, the shop info Id and the coupon Id, so shop 5 with
			// coupon 12 gives .../user_uploads/cupones/5-12.jpg.
			string url = $"{App.PriveNiaApi.BaseUrl}" +
				$"/user_uploads/cupones" +
				$"/{App.Current.TallerInfo.Id}-{Id}.jpg";

			var logo = new BitmapImage();
			// BitmapImage reads UriSource only when it is set between BeginInit and EndInit.
			logo.BeginInit();
			logo.UriSource = new Uri(url, UriKind.Absolute);
			logo.EndInit();
			Image = logo;
		}

		public async Task UploadImageFile()
		{
			if(Image == null || !NewImageSelected) return;

			// HasImage is set before the await, so if the upload throws, NewImageSelected stays
			// true and a later call uploads again.
			HasImage = true;

			byte[] byteArray = Image.ToByteArray();
			await App.PriveNiaApi.Talleres.UploadCupon(byteArray, this.Id);
			this.NewImageSelected = false;
		}
	}
}
