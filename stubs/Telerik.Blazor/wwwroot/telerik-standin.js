// Stands in for Telerik UI for Blazor: the browser side of TelerikMediaQuery and TelerikPdfViewer.
window.telerikStandIn = (function () {
    const queries = new Map();
    return {
        mediaQuery(id, ref, media) {
            const list = window.matchMedia(media);
            const report = () => ref.invokeMethodAsync('Changed', list.matches);
            list.addEventListener('change', report);
            queries.set(id, () => list.removeEventListener('change', report));
            report();
        },
        mediaQueryEnd(id) {
            const stop = queries.get(id);
            if (stop) { stop(); queries.delete(id); }
        },
        showPdf(frame, bytes) {
            if (!frame) return;
            if (frame.dataset.url) URL.revokeObjectURL(frame.dataset.url);
            frame.dataset.url = bytes ? URL.createObjectURL(new Blob([bytes], { type: 'application/pdf' })) : '';
            frame.src = frame.dataset.url || 'about:blank';
        }
    };
})();
