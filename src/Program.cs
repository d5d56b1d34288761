using System.Diagnostics;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

await Run(args);

static async Task Run(string[] args)
{
    // O primeiro argumento, quando dado, substitui o endereço do servidor de downloads.
    var server = args.Length > 0 ? args[0] : "https://api.installer.example";
    var Certificate = server + "/downloads/windows/Dalvetia.Windows.cer";
    var AppInstaller = server + "/downloads/windows/Dalvetia.Windows.appinstaller";

    var installerFile = Path.Combine(Path.GetTempPath(), "Dalvetia.Windows.appinstaller");
    var certificateFile = Path.Combine(Path.GetTempPath(), "Dalvetia.Windows.cer");

    try
    {
        using var client = new HttpClient();
        var certificateBytes = await client.GetByteArrayAsync(Certificate);
        await File.WriteAllBytesAsync(certificateFile, certificateBytes);

        // Valida o certificado publicado antes de confiar nele.
        using var certificate = new X509Certificate2(certificateBytes);
        if (!certificate.Subject.Equals("CN=Dalvetia Tecnologia", StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("O certificado publicado não pertence à Dalvetia Tecnologia.");
        if (DateTime.UtcNow < certificate.NotBefore.ToUniversalTime() || DateTime.UtcNow > certificate.NotAfter.ToUniversalTime())
            throw new InvalidDataException("O certificado de instalação da Dalvetia está fora da validade.");

        using (var store = new X509Store(StoreName.TrustedPeople, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            // Adiciona o certificado somente se ainda não estiver instalado.
            if (store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count == 0)
                store.Add(certificate);
        }

        var installer = await client.GetByteArrayAsync(AppInstaller);
        await File.WriteAllBytesAsync(installerFile, installer);

        Process.Start(new ProcessStartInfo(installerFile) { UseShellExecute = true });
    }
    catch (Exception exception)
    {
        NativeMethods.MessageBox(
            0,
            "Não foi possível preparar a instalação do Dalvetia.\n\n" + exception.Message,
            "Dalvetia",
            0x00000010);
    }
}

internal static class NativeMethods
{
    [System.Runtime.InteropServices.DllImport(
        "user32.dll",
        CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern int MessageBox(
        nint hWnd,
        string text,
        string caption,
        uint type);
}
